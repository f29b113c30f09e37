/*
 * Verification request that names content and signature by URL. Its constructor replaces the
 * inherited Verified default validation level with Valid.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class ExtendedVerifySignatureUsingDriveRequest : VerifySignatureRequestBase
    {
        public ExtendedVerifySignatureUsingDriveRequest()
        {
            CertificateValidationLevel = CertificateValidationLevel.Valid;
        }

        public string ContentUrl { get; set; }

        public string SignatureUrl { get; set; }
    }
}
