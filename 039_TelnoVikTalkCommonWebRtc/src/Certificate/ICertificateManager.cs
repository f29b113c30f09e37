/*
 * Contract that returns existing or newly created certificate data.
 */
namespace TelnoVik.Talk.Common.WebRtc.Certificate;

public interface ICertificateManager
{
    CertificateData GetOrCreate();
}
