/*
 * Verification request that gives signature bytes with precomputed hashes keyed by string, and no
 * content.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Enigma.Requests
{
    public class CadesVerifyHashesRequest: VerifySignatureRequestBase
    {
        public byte[] Signature { get; set; }

        public IDictionary<string, byte[]> Hashes { get; set; }
    }
}
