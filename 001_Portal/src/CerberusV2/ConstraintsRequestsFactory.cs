/*
 * Builds outgoing HTTP requests that read, replace or remove the authentication-mode constraints
 * of a service at the cerberus v2.2 constraints endpoint. Each public method picks an HTTP verb
 * and passes the URL and query work to CreateServiceRequestBuilder, then builds the request. Only
 * the set variant attaches a body. Each request carries the caller's session id through the shared
 * RequestBuilderFactory made from the authentication provider. Only service targets are handled;
 * any other target throws ArgumentOutOfRangeException before a request is built.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using AuthModeConstraints = Portal.DataModel.CerberusV2_1.AuthModeConstraints;
using SetAuthConstraintsRequest = Portal.DataModel.CerberusV2_1.SetAuthConstraintsRequest;
using Portal.DataModel.Cerberus;

namespace Portal.CerberusV2;

internal class ConstraintsRequestsFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public ConstraintsRequestsFactory(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request GetAuthConstraints(GetAuthConstraintsRequest request, string sessionId)
    {
        // The target is pattern-matched, not read by its type tag, so the typed ServiceTarget can
        // be handed on to supply the target query value.
        switch (request.Target)
        {
            case ServiceTarget serviceTarget:
                return CreateServiceRequestBuilder("GET", request.Service, serviceTarget, sessionId).Build();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public Vostok.Clusterclient.Core.Model.Request SetAuthConstraints(SetAuthConstraintsRequest request, string sessionId)
    {
        switch (request.Target)
        {
            case ServiceTarget serviceTarget:
                return CreateServiceRequestBuilder("POST", request.Service, serviceTarget, sessionId)
                    .SetBody(request).Build();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public Vostok.Clusterclient.Core.Model.Request ClearAuthConstraints(ResetAuthConstraintsRequest request, string sessionId)
    {
        switch (request.Target)
        {
            case ServiceTarget serviceTarget:
                return CreateServiceRequestBuilder("DELETE", request.Service, serviceTarget, sessionId).Build();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private RequestBuilder CreateServiceRequestBuilder(string httpVerb, string service, ServiceTarget target, string sessionId)
    {
        const string resource = "cerberus/v2.2/constraints/auth";
        return builderFactory.CreateRequestBuilderWithSessionId(httpVerb, resource, sessionId)
            .AppendToQuery("service", service)
            .AppendToQuery("target", target.Type.ToString().ToLowerInvariant());
    }
}
