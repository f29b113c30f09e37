/*
 * Builds claim requests for the API keys service. Creation posts the body to the claims
 * collection, while patch, get and delete address one claim by name through ApiKeysPaths.Claim.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ApiKeys;

internal class ClaimsRequestFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public ClaimsRequestFactory(RequestBuilderFactory builderFactory)
    {
        this.builderFactory = builderFactory;
    }
    
    public ClaimsRequestFactory(IAuthenticationProvider authProvider) : this(new RequestBuilderFactory(authProvider))
    {
    }

    public Request CreateRequest(CreateClaimRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.Claims)
            .SetBody(request)
            .Build();
    }

    public Request PatchRequest(PatchClaimRequest request)
    {
        // The route comes from request.Name escaped by Uri.EscapeDataString, so a name such as a/b
        // yields apikeys/v3.0/claims/a%2Fb rather than an extra path segment.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.Claim(request.Name))
            .SetBody(request)
            .Build();
    }

    public Request GetRequest(string claim)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.Claim(claim))
            .Build();
    }

    public Request SearchRequest(SearchClaimsRequest request)
    {
        // Every name is sent under the same name query key.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.Claims)
            .AppendToQueryMany("name", request.Names)
            .Build();
    }

    public Request DeleteRequest(string claim)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "DELETE", ApiKeysPaths.Claim(claim))
            .Build();
    }
}
