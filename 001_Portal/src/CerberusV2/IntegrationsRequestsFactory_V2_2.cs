/*
 * Builds HTTP requests for the cerberus v2.2 integrations endpoints: lookup by cerberus id, search
 * by types, creating pandora-resource integrations, patching their operations and roles, and
 * deleting them. All methods share one RequestBuilderFactory, so each request carries the given
 * session id. Query values are added through the RequestBuilderExtensions helpers and bodies
 * through SetBody. Unlike IntegrationsRequestsFactory, Create adds no service query parameter, and
 * partial updates use PATCH instead of POST.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;
using Portal.DataModel.CerberusV2_2.Requests.Integrations;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.Create;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SetOperations;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByCerberusId;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByTypes;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SetRoles;

namespace Portal.CerberusV2;

internal class IntegrationsRequestsFactory_V2_2
{
    private readonly RequestBuilderFactory builderFactory;

    public IntegrationsRequestsFactory_V2_2(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request SearchByCerberusId(SearchIntegrationsByCerberusIdRequest searchRequest,
        string sessionId)
    {
        // Service, external target type and cerberus target type are appended first. The target id
        // is added only after the subtype switch below, so an unsupported request subtype throws
        // before Build is reached.
        var builder = builderFactory
            .CreateRequestBuilderWithSessionId("GET", "cerberus/v2.2/integrations/by-cerberus-id", sessionId)
            .AppendService(searchRequest)
            .AppendExternalTarget(searchRequest)
            .AppendToQuery("cerberus-target-type", searchRequest.CerberusTargetType);

        // The id comes from the concrete request subtype. An object request sends its object
        // name's string form, and a role request sends its role name. Any other subtype throws
        // ArgumentOutOfRangeException naming searchRequest.
        string targetId = searchRequest switch
        {
            SearchIntegrationsPandoraObjectResourceRequest pandoraObjectRequest => pandoraObjectRequest.ObjectName
                .ToString(),
            SearchIntegrationsPandoraRoleResourceRequest pandoraRoleResourceRequest => pandoraRoleResourceRequest.Role,
            _ => throw new ArgumentOutOfRangeException(nameof(searchRequest))
        };

        return builder.AppendToQuery("cerberus-target-id", targetId).Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SearchByTypes(SearchIntegrationsByTypesRequest searchRequest, string sessionId)
    {
        // The search criteria travel only in the POST body, so no service or filter query
        // parameters are added here.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", "cerberus/v2.2/integrations/by-types", sessionId)
            .SetBody(searchRequest)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Create(CreatePandoraResourceIntegrationRequest request, string sessionId)
    {
        // No service query parameter is appended here; the request object is sent as the entire
        // body.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", "cerberus/v2.2/integrations/pandora-resource", sessionId)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request SetOperations(SetPandoraResourceOperationsRequest request, string sessionId)
    {
        // The integration id goes into the operations path. PATCH sends only request.Update, and
        // the service is given in the query.
        return builderFactory
            .CreateRequestBuilderWithSessionId("PATCH", CerberusPaths.Integrations.Operations(request.Id.Id.ToString()), sessionId)
            .AppendService(request)
            .SetBody(request.Update)
            .Build();
    }


    public Vostok.Clusterclient.Core.Model.Request SetRoles(SetPandoraResourceRolesRequest request, string sessionId)
    {
        // Same shape as SetOperations, but against the roles path, so only the role update in
        // request.Update is sent.
        return builderFactory
            .CreateRequestBuilderWithSessionId("PATCH", CerberusPaths.Integrations.Roles(request.Id.Id.ToString()), sessionId)
            .AppendService(request)
            .SetBody(request.Update)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Delete(DeleteIntegrationRequest request, string sessionId)
    {
        // Only pandora-resource external targets resolve to a delete path. Other target types
        // throw with the type in the message, before any builder is created.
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
