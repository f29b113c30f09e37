/*
 * Builds requests for operations groups. All of them target the same fixed
 * cerberus/v1.6/operations-groups path, and the HTTP verb selects the action. The session id and
 * authentication are attached by the RequestBuilderFactory made from the injected provider.
 */
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Cerberus
{
    internal class OperationsGroupsRequestsFactory 
    {
        private readonly RequestBuilderFactory builderFactory;

        public OperationsGroupsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// Create and update send the whole request object as the body instead of query parameters.
        /// </summary>
        public Request CreateOperationsGroup(CreateOperationsGroupRequest request, string sessionId)
        {
            return RequestBuilder("POST", "cerberus/v1.6/operations-groups", sessionId)
                .SetBody(request)
                .Build();
        }

        public Request GetOperationsGroups(GetOperationsGroupsRequest request, string sessionId)
        {
            return RequestBuilder("GET", "cerberus/v1.6/operations-groups", sessionId)
                .AppendToQuery("service", request.Service)
                .Build();
        }

        public Request UpdateOperationsGroup(UpdateOperationsGroupRequest request, string sessionId)
        {
            return RequestBuilder("PATCH", "cerberus/v1.6/operations-groups", sessionId)
                .SetBody(request)
                .Build();
        }

        /// <summary>
        /// Delete carries no body. The group is identified by the service and operations-group
        /// query parameters.
        /// </summary>
        public Request DeleteOperationsGroup(DeleteOperationsGroupRequest request, string sessionId)
        {
            return RequestBuilder("DELETE", "cerberus/v1.6/operations-groups", sessionId)
                .AppendToQuery("service", request.Service)
                .AppendToQuery("operations-group", request.Name)
                .Build();
        }
        
        private RequestBuilder RequestBuilder(string method, string path, string clientSessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
        }
    }
}
