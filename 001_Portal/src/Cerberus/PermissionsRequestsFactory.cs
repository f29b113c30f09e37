/*
 * Builds permission requests for principals and roles. Paths come from CerberusPaths and are
 * chosen by principal type or role name, and every request sends the service as a query parameter.
 * SetPermissions builds its request in two stages: the recipient decides the path, then the target
 * decides whether an object-name parameter is added, with the update as the body. A principal id
 * is appended only when it is non-empty.
 */
using Portal.Common;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Cerberus
{
    internal class PermissionsRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public PermissionsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }
        
        public Request GetRolePermissions(GetPermissionsRequest request, string sessionId)
        {
            var path = CerberusPaths.RolePermissionsPath(request.Role);
            var builder = CreatePermissionsRequestBuilder("GET", path, sessionId)
                .AppendToQuery("service", request.Service);
            return builder.Build();
        }

        public Request SetPermissions(SetPermissionsRequestV2 request, string sessionId)
        {
            RequestBuilder builder;
            // The recipient picks the endpoint: a principal posts to its type's path with an
            // optional principal-id, and a role posts to its name's path. Any other recipient type
            // throws ArgumentOutOfRangeException, which also leaves builder definitely assigned
            // for the code below.
            switch (request.Recipient)
            {
                case PrincipalPermittee principal:
                    builder = CreatePermissionsRequestBuilder("POST", CerberusPaths.PrincipalPermissionsPath(principal.Principal.Type), sessionId);
                    if (!string.IsNullOrEmpty(principal.Principal.Id))
                        builder.AppendToQuery("principal-id", principal.Principal.Id);
                    break;
                case RolePermittee rp:
                    builder = CreatePermissionsRequestBuilder("POST", CerberusPaths.RolePermissionsPath(rp.Name), sessionId);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            builder.AppendToQuery("service", request.Service)
                .SetBody(request.Update);

            // A named object adds object-name, and a whole-service target adds nothing, so the
            // request carries only the service parameter. Any other target type throws.
            switch (request.Target)
            {
                case ObjectByNameTarget obj:
                    builder.AppendToQuery("object-name", obj.ObjectName);
                    break;
                case WholeServiceTarget _:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            return builder.Build();
        }

        public Request GetPrincipalPermissions(GetPrincipalPermissionsRequest request, string sessionId)
        {
            var builder = CreatePermissionsRequestBuilder("GET", CerberusPaths.PrincipalPermissionsPath(request.Principal.Type), sessionId)
                .AppendToQuery("service", request.Service);
            if (!string.IsNullOrEmpty(request.Principal.Id))
                builder.AppendToQuery("principal-id", request.Principal.Id);
            return builder.Build();
        }

        /// <summary>
        /// Principals go in the body, so a batch is sent as one POST whatever its size.
        /// </summary>
        public Request BatchPrincipalPermissions(BatchPrincipalPermissionsRequest request, string sessionId)
        {
            var builder = CreatePermissionsRequestBuilder("POST", CerberusPaths.BatchPrincipalPermissionsPath(), sessionId)
                .AppendToQuery("service", request.Service)
                .SetBody(request.Principals);
            return builder.Build();
        }

        /// <summary>
        /// This overload has the same name as the principal batch method. The
        /// BatchRolePermissionsRequest parameter type selects it, and it posts the roles list to
        /// the role batch path.
        /// </summary>
        public Request BatchPrincipalPermissions(BatchRolePermissionsRequest request, string sessionId)
        {
            var builder = CreatePermissionsRequestBuilder("POST", CerberusPaths.BatchRolePermissionsPath(), sessionId)
                .AppendToQuery("service", request.Service)
                .SetBody(request.Roles);
            return builder.Build();
        }

        /// <summary>
        /// Same shape as GetPrincipalPermissions; only the cumulative path differs.
        /// </summary>
        public Request GetCumulativePermissions(GetPrincipalPermissionsRequest request, string sessionId)
        {
            var builder = CreatePermissionsRequestBuilder("GET", CerberusPaths.PrincipalCumulativePermissionsPath(request.Principal.Type), sessionId)
                .AppendToQuery("service", request.Service);
            if (!string.IsNullOrEmpty(request.Principal.Id))
                builder.AppendToQuery("principal-id", request.Principal.Id);
            return builder.Build();
        }
        
        private RequestBuilder CreatePermissionsRequestBuilder(string method, string path, string clientSessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
        }
    }
}
