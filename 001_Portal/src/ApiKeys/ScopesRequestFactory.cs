/*
 * Builds scope requests for the API keys service. Get, patch and delete of a single scope route by
 * its escaped name, while create, batch get and search target the scopes collection or its
 * get-batch route.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ApiKeys;

internal class ScopesRequestFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public ScopesRequestFactory(RequestBuilderFactory builderFactory)
    {
        this.builderFactory = builderFactory;
    }
    
    public ScopesRequestFactory(IAuthenticationProvider authProvider) : this(new RequestBuilderFactory(authProvider))
    {
    }

    public Request CreateRequest(CreateScopeRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.Scopes)
            .SetBody(request)
            .Build();
    }

    public Request GetRequest(GetScopeRequest request)
    {
        // Get and delete carry no body; the scope is named only by request.Name in the path,
        // escaped so that, for example, a:b becomes a%3Ab.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.Scope(request.Name))
            .Build();
    }
    
    public Request PatchRequest(PatchScopeRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.Scope(request.Name))
            .SetBody(request)
            .Build();
    }
    
    public Request DeleteRequest(DeleteScopeRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "DELETE", ApiKeysPaths.Scope(request.Name))
            .Build();
    }
    
    public Request GetBatchRequest(GetScopeBatchRequest request)
    {
        // Batch get is a POST, so the request model travels in the body instead of the query.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.ScopesBatch)
            .SetBody(request)
            .Build();
    }
    
    public Request SearchRequest(SearchScopesRequest request)
    {
        // Every name is repeated under the same name query key.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.Scopes)
            .AppendToQueryMany("name", request.Names)
            .Build();
    }
}
