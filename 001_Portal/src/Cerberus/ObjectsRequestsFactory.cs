/*
 * Builds HTTP requests for the objects of a Cerberus service. Each public method takes a typed
 * request and a session id, picks an HTTP verb and a path from CerberusPaths, and adds query
 * parameters or a body before calling Build. Every builder comes from one RequestBuilderFactory
 * created with the authentication provider given to the constructor, so all requests from one
 * factory share that provider.
 */
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Cerberus
{
    internal class ObjectsRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public ObjectsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// Lookup by name uses its own path and sends the name as the object-name query parameter.
        /// </summary>
        public Request GetObject(GetObjectByNameRequest request, string sessionId)
        {
            var path = CerberusPaths.GetObjectByName(request.Service);
            return CreateObjectsRequestBuilder("GET", path, sessionId)
                .AppendToQuery("object-name", request.Name)
                .Build();
        }

        /// <summary>
        /// Paging goes to the server as the take and skip query parameters.
        /// </summary>
        public Request GetObjects(GetServiceObjectsRequest request, string sessionId)
        {
            var path = CerberusPaths.ServiceObjects(request.Service);
            return CreateObjectsRequestBuilder("GET", path, sessionId)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("skip", request.Skip)
                .Build();
        }
        
        public Request CreateObject(CreateObjectRequest request, string sessionId)
        {
            var path = CerberusPaths.AddObject(request.Service);
            return CreateObjectsRequestBuilder("POST", path, sessionId)
                .SetBody(request.ObjectInfo)
                .Build();
        }

        /// <summary>
        /// Update and delete use the same service-wide objects path that GetObjects lists from, and
        /// pick the object through object-name. Update also sends the ObjectInfo as the body.
        /// </summary>
        public Request UpdateObject(UpdateObjectByNameRequest request, string sessionId)
        {
            var path = CerberusPaths.ServiceObjects(request.Service);
            return CreateObjectsRequestBuilder("PATCH", path, sessionId)
                .AppendToQuery("object-name", request.Name)
                .SetBody(request.ObjectInfo)
                .Build();
        }
        
        public Request DeleteObject(DeleteObjectByNameRequest request, string sessionId)
        {
            var path = CerberusPaths.ServiceObjects(request.Service);
            return CreateObjectsRequestBuilder("DELETE", path, sessionId)
                .AppendToQuery("object-name", request.Name)
                .Build();
        }
        
        private RequestBuilder CreateObjectsRequestBuilder(string method, string path, string clientSessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
        }
    }
}
