/*
 * Builds HTTP requests to create, list, update and delete operations groups on the single cerberus
 * v2.2 operations-groups path. The four methods differ only in verb and payload. Create and update
 * send the whole request as the body, while list and delete pass their identifiers in the query.
 * The private RequestBuilder helper wraps the shared factory so each request gets the session id.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;

namespace Portal.CerberusV2;

internal class OperationsGroupsRequestsFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public OperationsGroupsRequestsFactory(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request CreateOperationsGroup(CreateOperationsGroupRequest request,
        string sessionId)
    {
        const string resource = "cerberus/v2.2/operations-groups";
        // No query parameters are added; everything the server needs travels in the serialized
        // request body.
        return RequestBuilder("POST", resource, sessionId)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request GetOperationsGroups(GetOperationsGroupsRequest request,
        string sessionId)
    {
        const string resource = "cerberus/v2.2/operations-groups";
        return RequestBuilder("GET", resource, sessionId)
            .AppendToQuery("service", request.Service)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request UpdateOperationsGroup(UpdateOperationsGroupRequest request,
        string sessionId)
    {
        const string resource = "cerberus/v2.2/operations-groups";
        // PATCH targets the collection path, so the group to change is identified by the body, not
        // by the URL.
        return RequestBuilder("PATCH", resource, sessionId)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request DeleteOperationsGroup(DeleteOperationsGroupRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/operations-groups";
        // The group is identified by service plus group name in the query string, with no body.
        return RequestBuilder("DELETE", resource, sessionId)
            .AppendToQuery("service", request.Service)
            .AppendToQuery("operations-group", request.Name)
            .Build();
    }

    /// <summary>
    /// clientSessionId defaults to null, but each method in this class passes its session id
    /// explicitly.
    /// </summary>
    private RequestBuilder RequestBuilder(string method, string path, string clientSessionId = null)
        => builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
}
