/*
 * Same inputs as VerifyAttachedSignatureRequest, but the signed content is a stream.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class VerifyAttachedSignatureWithStreamRequest
    {
        public Stream SignedContent { get; set; }

        public string Thumbprint { get; set; }
    }
}
