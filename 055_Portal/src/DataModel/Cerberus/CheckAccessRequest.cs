/*
 * Request to check access by role names; only Roles is written to JSON, under "roles", while
 * service, session id and the ReturnUserRoles flag are JsonIgnore'd.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    public class CheckAccessRequest : ICheckRequest
    {
        [JsonIgnore]
        public string Service { get; set; }

        [JsonProperty("roles")]
        public IList<string> Roles { get; set; }

        [JsonIgnore]
        public string ClientSessionId { get; set; }

        [JsonIgnore]
        public bool ReturnUserRoles { get; set; }
    }
}
