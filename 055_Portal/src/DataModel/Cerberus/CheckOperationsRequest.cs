/*
 * Request to check operations; only Operations goes into JSON, because Service and ClientSessionId
 * are JsonIgnore'd.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    public class CheckOperationsRequest : ICheckRequest
    {
        [JsonIgnore]
        public string Service { get; set; }

        public IList<string> Operations { get; set; }

        [JsonIgnore]
        public string ClientSessionId { get; set; }
    }
}
