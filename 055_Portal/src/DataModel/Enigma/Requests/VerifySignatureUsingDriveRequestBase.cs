/*
 * Holds the URL strings for a signature and its content.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class VerifySignatureUsingDriveRequestBase
    {
        public string SignatureUrl { get; set; }

        public string ContentUrl { get; set; }
    }
}
