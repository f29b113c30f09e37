/*
 * Turns API key request models into ready cluster-client requests. Each method picks an HTTP
 * method and a route from ApiKeysPaths, then either serializes the model as the body or copies its
 * fields into the query string, and builds the request. Every builder comes from the one
 * RequestBuilderFactory through CreateRequestBuilderWithoutSessionId; sending is left to the
 * caller.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ApiKeys;

internal class ApiKeysRequestFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public ApiKeysRequestFactory(RequestBuilderFactory builderFactory)
    {
        this.builderFactory = builderFactory;
    }
    
    /// <summary>
    /// Wraps the auth provider in a new RequestBuilderFactory and chains to the main constructor.
    /// </summary>
    public ApiKeysRequestFactory(IAuthenticationProvider authProvider) : this(new RequestBuilderFactory(authProvider))
    {
    }

    public Request IssueRequest(IssueKeyRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.Keys)
            .SetBody(request)
            .Build();
    }
    
    public Request PatchRequest(PatchKeyRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.Keys)
            .SetBody(request)
            .Build();
    }
    
    public Request RevokeRequest(RevokeKeyRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.RevokeKey)
            .SetBody(request)
            .Build();
    }
    
    public Request SearchRequest(SearchKeysRequest request)
    {
        // The literal keys equal ApiKeysPaths.StatusParameter, PackageParameter and NameParameter,
        // so a rename has to be made in both places.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.Keys)
            .AppendToQueryMany("status", request.Statuses)
            .AppendToQueryMany("package", request.Packages)
            .AppendToQuery("name", request.Name)
            .Build();
    }

    public Request ResolveKeyRequest(ResolveKeyRequestV2 request)
    {
        // Claims and Attributes go into the query string and, because the whole request object is
        // also set as the body, they are serialized there too.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.ResolveKey)
            .AppendToQueryMany("claim", request.Claims)
            .AppendToQueryMany("attribute", request.Attributes)
            .SetBody(request)
            .Build();
    }

    public Request ResolveClientRequest(ResolveClientRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.ResolveClient)
            .SetBody(request)
            .Build();
    }

    public Request GetRequest(GetKeyRequest request)
    {
        // A single key is fetched with a POST to keys/key, so the key travels in the body and not
        // in the path.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.SingleKey)
            .SetBody(request)
            .Build();
    }

    /// <summary>
    /// Legacy search on the v1.4 route; only the request's filter reaches the query, through
    /// SetSearchRequest.
    /// </summary>
    internal Request SearchRequestV1(SearchApiKeyRequest request) => builderFactory
        .CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.SearchV1)
        .SetSearchRequest(request)
        .Build();
}
