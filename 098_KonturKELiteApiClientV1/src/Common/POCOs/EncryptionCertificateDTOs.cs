/*
 * Encryption certificates as raw bytes with their type, and the wrapper array that the certificate
 * lookup returns.
 */
namespace Kontur.KELite.Api.Client.V1.Common.POCOs
{
    public class EncryptionCertificateDto
    {
        public byte[] RawData { get; set; }
        public EncryptionCertificateType Type { get; set; }
    }

    public class EncryptionCertificatesDto
    {
        public EncryptionCertificateDto[] Certificates { get; set; }
    }
}
