/*
 * Verification request that names the content and the signature by URL strings.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class CadesVerifyDriveRequest : VerifySignatureRequestBase
    {
        public string ContentUrl { get; set; }
        public string SignatureUrl { get; set; }
    }
}
