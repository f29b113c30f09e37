/*
 * Reply of the opportunities query: a string-to-string dictionary filled by the server.
 */
using System.Collections.Generic;

namespace Kontur.KELite.Api.Client.V1.Opportunities.POCOs
{
    public class OpportunitiesDTO
    {
        public IDictionary<string, string> Opportunities { get; set; }
    }
}
