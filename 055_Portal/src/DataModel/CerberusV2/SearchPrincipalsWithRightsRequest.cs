/*
 * Paged request for principals that have rights in a service, with an optional principal type
 * list. Take defaults to 100 and skip to 0.
 */
using System.Collections.Generic;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class SearchPrincipalsWithRightsRequest : IServiceNameRequest, IPaginationRequest
    {
        public SearchPrincipalsWithRightsRequest(string service)
        {
            Service = service;
        }

        public string Service { get; }

        public List<PrincipalType> PrincipalTypes { get; set; }

        public int Take { get; set; } = 100;

        public int Skip { get; set; }
    }
}
