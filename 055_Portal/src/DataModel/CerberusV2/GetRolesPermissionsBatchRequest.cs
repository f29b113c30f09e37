/*
 * Batch form of the single-role request, holding many role names for one service.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;

namespace Portal.DataModel.CerberusV2
{
    public class GetRolesPermissionsBatchRequest : IServiceNameRequest
    {
        public GetRolesPermissionsBatchRequest(string service, IEnumerable<string> roles)
        {
            Service = service;
            // Copies the roles into a new list. Null input yields an empty list, so Roles is never
            // null.
            Roles = roles == null ? new List<string>() : new List<string>(roles);
        }

        [JsonIgnoreIfNull]
        public string Service { get; }
        public IList<string> Roles { get; }
    }
}
