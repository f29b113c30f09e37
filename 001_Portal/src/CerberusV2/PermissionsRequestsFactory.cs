/*
 * Builds HTTP requests that read and write permissions on the cerberus v2.2 permissions resource,
 * for either a role or a principal. Single reads use GET with the subject in the query. Batch
 * reads use POST with the whole request as the body. Writes use POST and send only the Update
 * part. Each request includes the service query parameter and the session id attached by the
 * shared RequestBuilderFactory.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2;

internal class PermissionsRequestsFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public PermissionsRequestsFactory(IAuthenticationProvider authProvider)
    {
        builderFactory = new RequestBuilderFactory(authProvider);
    }

    public Vostok.Clusterclient.Core.Model.Request Get(GetRolePermissionsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/permissions/role";
        // The role name is sent in the role query parameter; the GET has no body.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendRole(request.Role)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Get(GetPrincipalPermissionsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/permissions/principal";
        // AppendPrincipal adds principal-type and principal-id. A null principal adds neither,
        // which leaves only the service in the query.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendPrincipal(request.Principal)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request BatchGet(GetRolesPermissionsBatchRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/permissions/role/batch";
        // A batch read uses POST so that the roles can travel in the body, and the service is also
        // repeated in the query.
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", resource, sessionId)
            .AppendService(request)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request BatchGet(GetPrincipalsPermissionsBatchRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/permissions/principal/batch";
        return builderFactory
            .CreateRequestBuilderWithSessionId("POST", resource, sessionId)
            .AppendService(request)
            .SetBody(request)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request Set(SetPermissionsRequest request, string sessionId)
    {
        // The recipient's concrete type picks both the path and the identifying query values. A
        // principal permittee goes to the principal path with its type and id. A role permittee
        // goes to the role path with its name. Any other permittee throws before the service or
        // body is added.
        var builder = request.Recipient switch
        {
            PrincipalPermittee principalPermittee => builderFactory.CreateRequestBuilderWithSessionId("POST",
                    "cerberus/v2.2/permissions/principal", sessionId)
                .AppendPrincipal(principalPermittee.Principal),
            RolePermittee rolePermittee => builderFactory.CreateRequestBuilderWithSessionId("POST",
                    "cerberus/v2.2/permissions/role", sessionId)
                .AppendRole(rolePermittee.Name),
            _ => throw new ArgumentOutOfRangeException()
        };

        // The recipient is already encoded in the URL, so only the Update part is serialized as
        // the body.
        return builder
            .AppendService(request)
            .SetBody(request.Update)
            .Build();
    }

    public Vostok.Clusterclient.Core.Model.Request GetCumulative(GetPrincipalPermissionsRequest request, string sessionId)
    {
        const string resource = "cerberus/v2.2/permissions/principal/cumulative";
        // This uses the same request type and query as the single-principal Get; only the
        // cumulative path differs.
        return builderFactory
            .CreateRequestBuilderWithSessionId("GET", resource, sessionId)
            .AppendService(request)
            .AppendPrincipal(request.Principal)
            .Build();
    }
}
