/*
 * Verification input with the signature and the content as streams, plus a thumbprint.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class VerifySignatureWithStreamsRequest
    {
        public Stream Signature { get; set; }

        public Stream Content { get; set; }

        public string Thumbprint { get; set; }
    }
}
