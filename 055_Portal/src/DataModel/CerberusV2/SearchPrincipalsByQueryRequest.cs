/*
 * Request for principals matching a text query in a service. The query stays settable after
 * construction. The principal type list and the per-service type restrictions are optional filters
 * that stay null unless set.
 */
using System.Collections.Generic;

namespace Portal.DataModel.CerberusV2
{
    public class SearchPrincipalsByQueryRequest : IServiceNameRequest
    {
        public SearchPrincipalsByQueryRequest(string service, string searchQuery)
        {
            Service = service;
            SearchQuery = searchQuery;
        }

        public string Service { get; }
        public string SearchQuery { get; set; }
        public List<Cerberus.PrincipalType> PrincipalTypes { get; set; }
        public List<Cerberus.ServicePrincipalTypeRestrictions> PrincipalTypeRestrictions { get; set; }
    }
}
