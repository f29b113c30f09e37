/*
 * Builds role requests. Reads, create, patch and delete use CerberusPaths helpers keyed by service
 * and role name. The permitted-objects search instead goes to a fixed cerberus/v2.2 path and
 * reuses the AppendService and AppendPagination helpers. All builders come from one
 * RequestBuilderFactory that carries the session id and the injected authentication provider.
 */
using Portal.CerberusV2;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Cerberus
{
    internal class RolesRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public RolesRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request GetRole(GetRoleRequest request, string sessionId)
        {
            return CreateRolesRequestBuilder(
                    "GET",
                    CerberusPaths.GetRole(request.Service, request.Role),
                    sessionId)
                .Build();
        }

        public Request GetServiceRoles(GetServiceRolesRequest request, string sessionId)
        {
            return CreateRolesRequestBuilder(
                    "GET",
                    CerberusPaths.GetServiceRoles(request.Service),
                    sessionId)
                .Build();
        }

        /// <summary>
        /// Create uses PUT to a path built from the role's own Service and Name, and sends that
        /// same role object as the body, so the path and the body refer to one role.
        /// </summary>
        public Request AddRole(AddRoleRequest request, string sessionId)
        {
            return CreateRolesRequestBuilder(
                    "PUT",
                    CerberusPaths.AddRole(request.Role.Service, request.Role.Name),
                    sessionId)
                .SetBody(request.Role)
                .Build();
        }

        /// <summary>
        /// Patch follows the same rule as AddRole, using PATCH.
        /// </summary>
        public Request PatchRole(PatchRoleRequest request, string sessionId)
        {
            return CreateRolesRequestBuilder(
                    "PATCH",
                    CerberusPaths.PatchRole(request.Role.Service, request.Role.Name),
                    sessionId)
                .SetBody(request.Role)
                .Build();
        }

        /// <summary>
        /// Delete takes the service and role name straight from the request and sends no body.
        /// </summary>
        public Request DeleteRole(DeleteRoleRequest request, string sessionId)
        {
            return CreateRolesRequestBuilder(
                    "DELETE",
                    CerberusPaths.DeleteRole(request.Service, request.Role),
                    sessionId)
                .Build();
        }

        /// <summary>
        /// The shared helpers add service and paging to the query, and the whole request is also
        /// set as the body.
        /// </summary>
        public Request SearchWithPermittedObjects(SearchRolesWithPermittedObjectsRequest request, string sessionId)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST",
                        "cerberus/v2.2/roles/search-with-permitted-objects", sessionId)
                .AppendService(request)
                .AppendPagination(request)
                .SetBody(request)
                .Build();
        }
        
        private RequestBuilder CreateRolesRequestBuilder(string method, string path, string clientSessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
        }
    }
}
