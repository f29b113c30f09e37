/*
 * Batch request for the permissions of many principals under one service. It is immutable once
 * constructed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class GetPrincipalsPermissionsBatchRequest : IServiceNameRequest
    {
        public GetPrincipalsPermissionsBatchRequest(string service, IEnumerable<Principal> principals)
        {
            Service = service;
            // Takes a snapshot copy, so later changes to the caller's sequence don't reach the
            // request. A null sequence becomes an empty list, so Principals is never null.
            Principals = principals == null ? new List<Principal>() : new List<Principal>(principals);
        }

        [JsonIgnoreIfNull]
        public string Service { get; }
        public IList<Principal> Principals { get; }
    }
}
