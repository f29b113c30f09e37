/*
 * Wraps the Cerberus endpoints for service records, their operations and their admins. Every
 * method builds a request with ServicesRequestsFactory and sends it through one ClusterClient
 * sender. The constructor creates that sender with the Cerberus response handler, the default
 * timeout and the log from settings. Reads return typed results and use RequestStrategy.Forking2.
 * Creates, updates and deletes return a plain OperationResult and use Sequential2. Timeout and
 * session id are optional on every call.
 */
using System;
using System.Collections.Generic;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;
using System.Threading.Tasks;
using Portal.Common;
using Vostok.Clusterclient.Core;
using Vostok.Logging.Abstractions;

namespace Portal.CerberusV2
{
    internal class ServicesClient : IServicesClient
    {
        private readonly ServicesRequestsFactory factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// The setup from UnderlyingClientSettings is optional; when that settings object is null,
        /// the null-conditional operator passes null to the sender.
        /// </summary>
        internal ServicesClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ServicesRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Takes the bare service name rather than a request object, as DeleteService does.
        /// </summary>
        public Task<OperationResult<ServiceConfiguration>> GetService(string serviceName, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<ServiceConfiguration>(factory.GetService(serviceName, sessionId), RequestStrategy.Forking2, log, timeout: timeout);
        }

        public Task<OperationResult<IList<ServiceConfiguration>>> GetServicesList(
            TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<IList<ServiceConfiguration>>(factory.GetServicesList(sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult> AddService(AddServiceRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.AddService(request, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult> PatchService(PatchServiceRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.PatchService(request, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        /// <summary>
        /// Removing a service changes state, so it goes through Sequential2 like the other writes.
        /// </summary>
        public Task<OperationResult> DeleteService(string serviceName, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.DeleteService(serviceName, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult> CreateOperation(CreateOperationRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // The request object is split into service, operation name and operation body before
            // it reaches the factory, so the factory never sees the request type itself.
            return sender.SendAsync(factory.CreateServiceOperation(request.Service, request.OperationName, request.Operation, sessionId),
                RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult<IList<Operation>>> GetOperations(GetOperationsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Only the service name is taken from the request.
            return sender.SendAsync<IList<Operation>>(factory.GetServiceOperations(request.Service, sessionId),
                RequestStrategy.Forking2, log, timeout: timeout);
        }

        public Task<OperationResult> UpdateOperation(UpdateOperationRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Splits the request the same way as CreateOperation and also runs on the sequential
            // strategy, since it changes state.
            return sender.SendAsync(factory.UpdateServiceOperation(request.Service, request.OperationName, request.Operation, sessionId),
                RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult> DeleteOperation(DeleteOperationRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Deletion passes no operation body, only the service and operation name.
            return sender.SendAsync(factory.DeleteServiceOperation(request.Service, request.OperationName, sessionId),
                RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult<GetServiceAdminsResponse>> GetAdmins(GetServiceAdminsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Admins are read for one service, and the result is typed as GetServiceAdminsResponse
            // rather than a list.
            return sender.SendAsync<GetServiceAdminsResponse>(factory.GetServiceAdmins(request.Service, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult> AddAdmin(AddServiceAdminRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Service and principal are passed to the factory separately; AddAdmin and RemoveAdmin
            // differ only in the factory method they call.
            return sender.SendAsync(factory.AddServiceAdmin(request.Service, request.Principal, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult> RemoveAdmin(RemoveServiceAdminRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.RemoveServiceAdmin(request.Service, request.Principal, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }
    }
}
