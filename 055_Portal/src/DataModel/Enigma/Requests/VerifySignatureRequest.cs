/*
 * Verification input that holds the signature, the content and the thumbprint in memory.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class VerifySignatureRequest
    {
        public byte[] Signature { get; set; }

        public byte[] Content { get; set; }

        public string Thumbprint { get; set; }
    }
}
