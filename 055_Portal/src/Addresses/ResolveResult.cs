/*
 * Response holding the Candidate array, serialized under the key Candidates.
 */
using Core.Json;

namespace Portal.Addresses
{
    public class ResolveResult
    {
        [JsonName("Candidates")]
        public Candidate[] Candidates { get; set; }
    }
}
