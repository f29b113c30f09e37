/*
 * Pairs a service name with a set of claim strings.
 */
using System.Collections.Generic;

namespace Portal.ApiKeys
{
    public class ApiKeyInfo
    {
        public string ServiceName { get; set; }

        public HashSet<string> Claims { get; set; }
    }
}
