/*
 * Verification request that pairs separate signature bytes with a content stream.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class CadesVerifyRequest : VerifySignatureRequestBase
    {
        public byte[] Signature { get; set; }

        public Stream Content { get; set; }
    }
}
