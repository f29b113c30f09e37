/*
 * A certificate as raw bytes, used in the certificate list of a controlling unit.
 */
namespace Kontur.KELite.Api.Client.V1.Common.POCOs
{
    public class CertificateDto
    {
        public byte[] RawData { get; set; }
    }
}
