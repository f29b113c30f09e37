/*
 * Maps the three supported hash algorithms to their OID strings.
 */
using System.Collections.Generic;
using Portal.DataModel.Enigma.Requests;

namespace Portal.Enigma.Client.OID
{
    internal static class OIDExtensions
    {
        static readonly Dictionary<HashAlgorithm, string> HashAlgorithms = new Dictionary<HashAlgorithm, string>
        {
            [HashAlgorithm.GOST_R3411] = "1.2.643.2.2.9",
            [HashAlgorithm.GOST_R3411_12_256] = "1.2.643.7.1.1.2.2",
            [HashAlgorithm.GOST_R3411_12_512] = "1.2.643.7.1.1.2.3"
        };

        public static string ToOid(this HashAlgorithm algorithm)
        {
            // Any other HashAlgorithm value makes the dictionary indexer throw
            // KeyNotFoundException.
            return HashAlgorithms[algorithm];
        }
    }
}
