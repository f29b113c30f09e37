/*
 * Builds Cerberus role requests without sending them. Each method picks an HTTP method and a path,
 * mostly from CerberusPaths, built from the role's service and name. It gets a builder from a
 * RequestBuilderFactory that holds the auth provider and takes the caller's session id, adds a
 * body or query parameters, and returns the built Request for a sender to dispatch. No per-request
 * state is kept between calls.
 */
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2;
using System.Net.Http;
using Vostok.Clusterclient.Core.Model;

namespace Portal.CerberusV2
{
    internal class RolesRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public RolesRequestsFactory(IAuthenticationProvider authProvider)
        {
            this.builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request GetRole(GetRoleRequest request, string sessionId)
        {
            return this.CreateRolesRequestBuilder("GET", CerberusPaths.Roles.GetRole(request.Service, request.Role), sessionId)
                .Build();
        }

        public Request GetServiceRoles(GetServiceRolesRequest request, string sessionId)
        {
            return this.CreateRolesRequestBuilder("GET", CerberusPaths.Roles.GetServiceRoles(request.Service), sessionId)
                .Build();
        }

        /// <summary>
        /// Service and name in the path are read from request.Role, which is also the body, so path
        /// and body describe the same role.
        /// </summary>
        public Request AddRole(AddRoleRequest request, string sessionId)
        {
            return this.CreateRolesRequestBuilder("PUT", CerberusPaths.Roles.AddRole(request.Role.Service, request.Role.Name), sessionId)
                .SetBody(request.Role)
                .Build();
        }

        /// <summary>
        /// Same pattern as AddRole with PATCH: the path comes from the role object that is sent as
        /// the body.
        /// </summary>
        public Request PatchRole(PatchRoleRequest request, string sessionId)
        {
            return this.CreateRolesRequestBuilder("PATCH", CerberusPaths.Roles.PatchRole(request.Role.Service, request.Role.Name), sessionId)
                .SetBody(request.Role)
                .Build();
        }

        public Request DeleteRole(DeleteRoleRequest request, string sessionId)
        {
            return this.CreateRolesRequestBuilder("DELETE", CerberusPaths.Roles.DeleteRole(request.Service, request.Role), sessionId)
                .Build();
        }

        /// <summary>
        /// Unlike the other methods this one uses a literal v2.2 path and
        /// HttpMethod.Post.ToString(), which yields "POST". The request object feeds the service
        /// and pagination query parts and is also sent as the body.
        /// </summary>
        public Request SearchWithPermittedObjects(SearchRolesWithPermittedObjectsRequest request, string sessionId)
            => this.builderFactory.CreateRequestBuilderWithSessionId(HttpMethod.Post.ToString(), "cerberus/v2.2/roles/search-with-permitted-objects", sessionId)
                .AppendService(request)
                .AppendPagination(request)
                .SetBody(request)
                .Build();

        /// <summary>
        /// The prefix travels as a query parameter, and pagination is appended after it; there is
        /// no body for this GET.
        /// </summary>
        public Request SearchByPrefix(SearchRolesByPrefixRequest request, string sessionId)
            => this.CreateRolesRequestBuilder("GET", CerberusPaths.Roles.SearchRoleByPrefix(request.Service), sessionId)
                .AppendToQuery("prefix", request.Prefix)
                .AppendPagination(request)
                .Build();

        /// <summary>
        /// clientSessionId defaults to null, but every method here passes the session id it was
        /// given.
        /// </summary>
        private RequestBuilder CreateRolesRequestBuilder(string method, string path, string clientSessionId = null)
            => this.builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
    }
}
