/*
 * Verification request whose only own input is one signed-content stream.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class CadesVerifyAttachedRequest : VerifySignatureRequestBase
    {
        public Stream SignedContent { get; set; }
    }
}
