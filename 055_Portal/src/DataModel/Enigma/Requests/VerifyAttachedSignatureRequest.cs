/*
 * Verification input with the signed content as bytes and a certificate thumbprint.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class VerifyAttachedSignatureRequest
    {
        public byte[] SignedContent { get; set; }

        public string Thumbprint { get; set; }
    }
}
