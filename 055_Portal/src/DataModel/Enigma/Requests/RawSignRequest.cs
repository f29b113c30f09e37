/*
 * Request to sign a content stream with the certificate chosen by thumbprint. The hash algorithm
 * is named, and the validation level defaults to Valid.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class RawSignRequest
    {
        public Stream Content { get; set; }

        public string Thumbprint { get; set; }

        public string HashAlgorithmIdentifier { get; set; }

        public CertificateValidationLevel CertificateValidationLevel { get; set; } = CertificateValidationLevel.Valid;
    }
}
