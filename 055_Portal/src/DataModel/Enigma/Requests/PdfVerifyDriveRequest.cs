/*
 * PDF verification request that names the document by URL.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class PdfVerifyDriveRequest : VerifySignatureRequestBase
    {
        public string DocumentUrl { get; set; }
    }
}
