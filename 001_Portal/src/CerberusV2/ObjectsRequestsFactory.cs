/*
 * Builds HTTP requests for the cerberus v2.2 objects endpoints: dropping the rights tied to an
 * object, and searching objects by name prefix or by parent. Each request carries the service in
 * the query and the session id from the shared RequestBuilderFactory. Object names and prefixes
 * are sent as their ToString form in the name query parameter.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2;

internal class ObjectsRequestsFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public ObjectsRequestsFactory(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request Drop(DeleteRightsWithObjectRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/objects";
        // The object to drop is named only by query parameters; the DELETE carries no body.
        return builderFactory.CreateRequestBuilderWithSessionId("DELETE", resource, sessionId)
            .AppendService(request)
            .AppendToQuery("name", request.Object.ToString())
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Search(SearchByPrefixRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/objects/search-by-prefix";
        // Paging is written out by hand rather than through AppendPagination. As a result skip
        // comes before take, and skip is turned into text here while take and hierarchy-level are
        // passed to AppendToQuery directly.
        return builderFactory.CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendToQuery("name", request.Prefix.ToString())
            .AppendToQuery("skip", request.Skip.ToString())
            .AppendToQuery("take", request.Take)
            .AppendToQuery("hierarchy-level", request.HierarchyLevel)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Search(SearchChildrenRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/objects/search-children";
        // child-prefix filters the children of the named object. Paging goes through
        // AppendPagination, which adds take and then skip.
        return builderFactory.CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendToQuery("name", request.Object.ToString())
            .AppendToQuery("child-prefix", request.ChildPrefix)
            .AppendPagination(request)
            .Build();
    }
}
