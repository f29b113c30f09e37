/*
 * PDF verification request that carries the document as a stream.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class PdfVerifyRequest : VerifySignatureRequestBase
    {
        public Stream PdfStream { get; set; }
    }
}
