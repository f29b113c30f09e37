/*
 * Verification request with signature bytes and a content stream. Its constructor replaces the
 * inherited Verified default validation level with Valid.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class ExtendedVerifySignatureRequest : VerifySignatureRequestBase
    {
        public ExtendedVerifySignatureRequest()
        {
            CertificateValidationLevel = CertificateValidationLevel.Valid;
        }

        public byte[] Signature { get; set; }

        public Stream Content { get; set; }
    }
}
