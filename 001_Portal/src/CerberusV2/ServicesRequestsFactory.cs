/*
 * Builds Cerberus service-management requests for services, their operations and their admins,
 * without sending them. Each method picks an HTTP method and a CerberusPaths path for the service
 * name and gets a builder through a RequestBuilderFactory that holds the auth provider and takes
 * the session id. It then adds a body or query parameters and returns the built Request.
 * Operations and admins each reuse one path for several verbs, so the HTTP method alone selects
 * create, update, delete or read.
 */
using System;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;
using Portal.DataModel.Cerberus.Entities;

namespace Portal.CerberusV2
{
    internal class ServicesRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public ServicesRequestsFactory(IAuthenticationProvider authProvider)
        {
            this.builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request GetService(string serviceName, string sessionId)
        {
            return this.CreateServiceRequestBuilder("GET", CerberusPaths.Services.GetService(serviceName), sessionId)
                .Build();
        }

        public Request GetServicesList(string sessionId)
        {
            return this.CreateServiceRequestBuilder("GET", CerberusPaths.Services.GetServicesList, sessionId)
                .Build();
        }

        /// <summary>
        /// The path is taken from service.Name and the whole request object is the body.
        /// </summary>
        public Request AddService(AddServiceRequest service, string sessionId)
        {
            return this.CreateServiceRequestBuilder("PUT", CerberusPaths.Services.AddService(service.Name), sessionId)
                .SetBody(service)
                .Build();
        }

        /// <summary>
        /// The path uses request.Service while the entire request, including that field, is sent as
        /// the body.
        /// </summary>
        public Request PatchService(PatchServiceRequest request, string sessionId)
        {
            return this.CreateServiceRequestBuilder("PATCH", CerberusPaths.Services.PatchService(request.Service), sessionId)
                .SetBody(request)
                .Build();
        }

        public Request DeleteService(string serviceName, string sessionId)
        {
            return this.CreateServiceRequestBuilder("DELETE", CerberusPaths.Services.DeleteService(serviceName), sessionId)
                .Build();
        }

        /// <summary>
        /// Create, update and delete of an operation share the OperationByName path and differ only
        /// in method: PUT, PATCH or DELETE.
        /// </summary>
        public Request CreateServiceOperation(string serviceName, string opName, OperationInfo info, string sessionId)
        {
            var requestBuilder = this.CreateServiceRequestBuilder("PUT", CerberusPaths.Services.OperationByName(serviceName, opName), sessionId);
            // The body is optional here, so a null info gives a PUT with no body.
            // UpdateServiceOperation, by contrast, always sets its body.
            if (info != null)
            {
                requestBuilder.SetBody(info);
            }
            return requestBuilder.Build();
        }

        public Request GetServiceOperations(string serviceName, string sessionId)
        {
            return this.CreateServiceRequestBuilder("GET", CerberusPaths.Services.ServiceOperations(serviceName), sessionId)
                .Build();
        }

        public Request UpdateServiceOperation(string serviceName, string opName, OperationInfo update, string sessionId)
        {
            return this.CreateServiceRequestBuilder("PATCH", CerberusPaths.Services.OperationByName(serviceName, opName), sessionId)
                .SetBody(update)
                .Build();
        }

        public Request DeleteServiceOperation(string serviceName, string operation, string sessionId)
        {
            return this.CreateServiceRequestBuilder("DELETE", CerberusPaths.Services.OperationByName(serviceName, operation), sessionId)
                .Build();
        }

        /// <summary>
        /// Admins are added with POST and removed with DELETE on the same ServiceAdmins path, with
        /// the principal in the query string rather than a body. The type goes out as its
        /// lower-case enum name, so a member named Foo is sent as foo.
        /// </summary>
        public Request AddServiceAdmin(string serviceName, Principal principal, string sessionId)
        {
            return this.CreateServiceRequestBuilder("POST", CerberusPaths.Services.ServiceAdmins(serviceName), sessionId)
                .AppendToQuery("principal-type", principal.Type.ToString().ToLowerInvariant())
                .AppendToQuery("principal-id", principal.Id)
                .Build();
        }

        public Request RemoveServiceAdmin(string serviceName, Principal principal, string sessionId)
        {
            // Must mirror AddServiceAdmin's query names and lower-casing so the same principal is
            // matched on removal.
            return this.CreateServiceRequestBuilder("DELETE", CerberusPaths.Services.ServiceAdmins(serviceName), sessionId)
                .AppendToQuery("principal-type", principal.Type.ToString().ToLowerInvariant())
                .AppendToQuery("principal-id", principal.Id)
                .Build();
        }

        /// <summary>
        /// Same path as adding and removing admins, but read with GET and no query parameters.
        /// </summary>
        public Request GetServiceAdmins(string serviceName, string sessionId)
        {
            return this.CreateServiceRequestBuilder("GET", CerberusPaths.Services.ServiceAdmins(serviceName), sessionId)
                .Build();
        }

        /// <summary>
        /// clientSessionId defaults to null, but every method above passes the session id it
        /// received.
        /// </summary>
        private RequestBuilder CreateServiceRequestBuilder(string method, string path, string clientSessionId = null)
            => builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
    }
}
