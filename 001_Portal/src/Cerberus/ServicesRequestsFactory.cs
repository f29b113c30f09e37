/*
 * Builds requests for Cerberus services, their operations and their admins. Each method maps one
 * action to an HTTP verb and a CerberusPaths route, identified by service name and, for
 * operations, by operation name. Service and operation creates use PUT, updates use PATCH and
 * removals use DELETE. Admin changes identify the principal through the principal-type and
 * principal-id query parameters.
 */
using System;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Cerberus
{
    internal class ServicesRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public ServicesRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request GetService(string serviceName, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "GET",
                    CerberusPaths.GetService(serviceName),
                    sessionId)
                .Build();
        }

        public Request GetServicesList(string sessionId)
        {
            // GetServicesList is a fixed path property, while the other routes here are built from
            // a name.
            return CreateServiceRequestBuilder(
                    "GET",
                    CerberusPaths.GetServicesList,
                    sessionId)
                .Build();
        }

        /// <summary>
        /// The path takes the service name from the request, and the whole request is sent as the
        /// body.
        /// </summary>
        public Request AddService(AddServiceRequest service, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "PUT",
                    CerberusPaths.AddService(service.Name),
                    sessionId)
                .SetBody(service)
                .Build();
        }

        /// <summary>
        /// Patch sends the whole request as the body, including the Service value used for the
        /// path.
        /// </summary>
        public Request PatchService(PatchServiceRequest request, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "PATCH",
                    CerberusPaths.PatchService(request.Service),
                    sessionId)
                .SetBody(request)
                .Build();
        }

        public Request DeleteService(string serviceName, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "DELETE",
                    CerberusPaths.DeleteService(serviceName),
                    sessionId)
                .Build();
        }

        /// <summary>
        /// PUT to the operation's path. A null info sends no body at all, whereas
        /// UpdateServiceOperation always sets its body.
        /// </summary>
        public Request CreateServiceOperation(string serviceName, string opName, OperationInfo info, string sessionId)
        {
            var builder = CreateServiceRequestBuilder(
                "PUT",
                CerberusPaths.OperationByName(serviceName, opName),
                sessionId);
            if (info != null)
                builder.SetBody(info);
            return builder.Build();
        }

        public Request GetServiceOperations(string serviceName, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "GET",
                    CerberusPaths.ServiceOperations(serviceName),
                    sessionId)
                .Build();
        }

        public Request UpdateServiceOperation(string serviceName, string opName, OperationInfo update, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "PATCH",
                    CerberusPaths.OperationByName(serviceName, opName),
                    sessionId)
                .SetBody(update)
                .Build();
        }

        public Request DeleteServiceOperation(string serviceName, string operation, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "DELETE",
                    CerberusPaths.OperationByName(serviceName, operation),
                    sessionId)
                .Build();
        }

        /// <summary>
        /// Admins are added and removed on the same ServiceAdmins path, told apart by POST versus
        /// DELETE. GetServiceAdmins reads that path with no query.
        /// </summary>
        public Request AddServiceAdmin(string serviceName, Principal principal, string sessionId)
        {
            // The principal type is sent as its enum name lowercased with the invariant culture.
            // Unlike the permission requests, principal-id is appended even when it is empty.
            var request = CreateServiceRequestBuilder(
                    "POST",
                    CerberusPaths.ServiceAdmins(serviceName),
                    sessionId)
                .AppendToQuery("principal-type", principal.Type.ToString().ToLowerInvariant())
                .AppendToQuery("principal-id", principal.Id)
                .Build();
            return request;
        }

        public Request RemoveServiceAdmin(string serviceName, Principal principal, string sessionId)
        {
            // Mirror of AddServiceAdmin, using DELETE with the same two query parameters.
            var request = CreateServiceRequestBuilder(
                    "DELETE",
                    CerberusPaths.ServiceAdmins(serviceName),
                    sessionId)
                .AppendToQuery("principal-type", principal.Type.ToString().ToLowerInvariant())
                .AppendToQuery("principal-id", principal.Id)
                .Build();
            return request;
        }

        public Request GetServiceAdmins(string serviceName, string sessionId)
        {
            return CreateServiceRequestBuilder(
                    "GET",
                    CerberusPaths.ServiceAdmins(serviceName),
                    sessionId)
                .Build();
        }

        /// <summary>
        /// Every public method goes through here, so all requests from this factory get the session
        /// id and authentication from one builder factory.
        /// </summary>
        private RequestBuilder CreateServiceRequestBuilder(string method, string path, string clientSessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(method, path, clientSessionId);
        }
    }
}
