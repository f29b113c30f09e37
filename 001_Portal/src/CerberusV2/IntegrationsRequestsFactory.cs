/*
 * Builds HTTP requests for the cerberus v2.1 integrations endpoints: searching integrations,
 * creating and updating pandora-resource integrations, and deleting them. Each method starts from
 * a session-bound builder from the shared RequestBuilderFactory and adds the request's service as
 * a query parameter. It then adds either more query values or a JSON body. The class is marked
 * obsolete and points to the V2_2 data model, which IntegrationsRequestsFactory_V2_2 uses.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2;

[Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
public class IntegrationsRequestsFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public IntegrationsRequestsFactory(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request Search(SearchIntegrationsRequest request, string sessionId)
    {
        // Every search filter goes in the query string: service, cerberus target type and id, then
        // the external target type. The request has no body.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", "cerberus/v2.1/integrations", sessionId)
            .AppendService(request)
            .AppendCerberusTarget(request)
            .AppendExternalTarget(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Create(CreatePandoraResourceIntegrationRequest request, string sessionId)
    {
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", "cerberus/v2.1/integrations/pandora-resource", sessionId)
            .AppendService(request)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SetOperations(SetPandoraResourceOperationsRequest request, string sessionId)
    {
        // The integration id is embedded in the path, and only request.Update is sent as the body,
        // not the whole request.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", CerberusPaths.Integrations.V2_1.Operations(request.Id.Id.ToString()), sessionId)
            .AppendService(request)
            .SetBody(request.Update)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Delete(DeleteIntegrationRequest request, string sessionId)
    {
        // Only pandora-resource targets map to a path. Any other external target type throws with
        // that type in the message, so no request is built.
        var resource = request.ExternalTarget switch
        {
            PandoraResourceId resourceId => CerberusPaths.Integrations.PandoraResourceWithId(resourceId.Id.ToString()),
            _ => throw new ArgumentOutOfRangeException(
                $"Unsupported request with external target type {request.ExternalTarget.Type}")
        };
        return builderFactory
            .CreateRequestBuilderWithSessionId("DELETE", resource, sessionId)
            .AppendService(request)
            .Build();
    }
}
