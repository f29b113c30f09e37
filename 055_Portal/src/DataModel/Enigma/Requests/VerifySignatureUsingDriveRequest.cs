/*
 * Adds a certificate thumbprint to the URL pair for signature and content.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class VerifySignatureUsingDriveRequest : VerifySignatureUsingDriveRequestBase
    {
        public string Thumbprint { get; set; }
    }
}
