/*
 * Creates a new certificate manager backed by a conference certificate provider on every call,
 * with no caching.
 */
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.ConferenceTools.Certificate;

namespace TelnoVik.Talk.ConferenceTools.Tools;

public static class ConferenceCertificateManagerFactory
{
    public static ICertificateManager Create()
    {
        return new CertificateManager(new ConferenceCertificateProvider());
    }
}
