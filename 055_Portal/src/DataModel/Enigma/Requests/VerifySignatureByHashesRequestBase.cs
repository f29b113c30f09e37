/*
 * Holds signature bytes and hashes keyed by string, with no verification options.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Enigma.Requests
{
    public class VerifySignatureByHashesRequestBase
    {
        public byte[] Signature { get; set; }

        public IDictionary<string, byte[]> Hashes { get; set; }
    }
}
