/*
 * Names the document to verify by URL only.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class VerifyDocumentDriveRequest
    {
        public string DocumentUrl { get; set; }
    }
}
