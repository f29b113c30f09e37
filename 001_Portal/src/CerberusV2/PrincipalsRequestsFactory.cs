/*
 * Builds HTTP requests for the cerberus v2.2 principal search and count endpoints within a
 * service. Each method takes a session-bound builder from the shared RequestBuilderFactory. It
 * then appends the service, principal type filters and paging through RequestBuilderExtensions.
 * The POST searches also serialize the whole request as the body, while the GET endpoints carry
 * every criterion in the query string.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2;

internal class PrincipalsRequestsFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public PrincipalsRequestsFactory(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request SearchWithAssignment(SearchPrincipalsWithAssignmentRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/principals/search-with-roles";
        // The principal type and paging go into the query string, and the same request object is
        // also serialized as the body.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", resource, sessionId)
            .AppendService(request)
            .AppendPrincipalType(request.Type)
            .AppendPagination(request)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SearchByQuery(SearchPrincipalsByQueryRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/principals/search-by-query";
        // Free-text query plus optional filters. Both list helpers add nothing for a null or empty
        // list and drop duplicate entries otherwise.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendToQuery("query", request.SearchQuery)
            .AppendPrincipalTypes(request.PrincipalTypes)
            .AppendPrincipalTypeRestrictions(request.PrincipalTypeRestrictions)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SearchWithPermissions(SearchPrincipalsWithPermissionsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/principals/search-with-permissions";
        // Same construction as SearchWithAssignment, against the search-with-permissions path.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", resource, sessionId)
            .AppendService(request)
            .AppendPrincipalType(request.Type)
            .AppendPagination(request)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SearchWithPermittedObjects(SearchPrincipalsWithPermittedObjectsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/principals/search-with-permitted-objects";
        // Unlike the two searches above, this filters by a list of principal types, so several
        // principal-type values may be sent.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", resource, sessionId)
            .AppendService(request)
            .AppendPrincipalTypes(request.PrincipalTypes)
            .AppendPagination(request)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SearchPrincipalsWithRights(SearchPrincipalsWithRightsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/principals/search-in-service";
        // A GET with no body; the service, type filters and paging all go in the query.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendPrincipalTypes(request.PrincipalTypes)
            .AppendPagination(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request CountPrincipalsWithRights(SearchPrincipalsWithRightsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/principals/count-in-service";
        // This reuses the request type and builds exactly the same query as
        // SearchPrincipalsWithRights, including take and skip; only the count path differs.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendPrincipalTypes(request.PrincipalTypes)
            .AppendPagination(request)
            .Build();
    }
}
