/*
 * Verification request over one signed-content stream. Its constructor replaces the inherited
 * Verified default with Valid.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class ExtendedVerifyAttachedSignatureRequest : VerifySignatureRequestBase
    {
        public ExtendedVerifyAttachedSignatureRequest()
        {
            CertificateValidationLevel = CertificateValidationLevel.Valid;
        }

        public Stream SignedContent { get; set; }
    }
}
