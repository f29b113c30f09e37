/*
 * Names the signed XML document to verify by URL.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class VerifyXmlSignatureUsingDriveRequest
    {
        public string XmlDocumentUrl { get; set; }
    }
}
