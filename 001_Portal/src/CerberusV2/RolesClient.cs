/*
 * Exposes Cerberus role operations as asynchronous calls. Each call gets a request from
 * RolesRequestsFactory and hands it to one shared ClusterClient sender. Reads (get, list, search)
 * use RequestStrategy.Forking2, while add, patch and delete use Sequential2. The optional session
 * id goes into the built request and the optional timeout goes to the sender.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2;
using Vostok.Clusterclient.Core;
using Vostok.Logging.Abstractions;

namespace Portal.CerberusV2
{
    internal class RolesClient : IRolesClient
    {
        private readonly RolesRequestsFactory factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// Wiring happens once. The log from settings is reused for every call, the factory signs
        /// requests with the configured authentication provider, and the sender gets the Cerberus
        /// response handler and the default timeout. When UnderlyingClientSettings is null, the
        /// null-conditional passes null as the setup.
        /// </summary>
        internal RolesClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new RolesRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult> DeleteRole(DeleteRoleRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Writes stay on Sequential2: a forking strategy may have the same request in flight
            // on more than one replica at once.
            return sender.SendAsync(factory.DeleteRole(request, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult<BaseRole>> GetRole(GetRoleRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // This overload is given the result factory and a successful-response mapper
            // explicitly. The search methods below use the generic overload that takes only the
            // result type.
            return sender.SendAsync(factory.GetRole(request, sessionId), RequestStrategy.Forking2,
                OperationResultFactory<BaseRole>.Instance, SuccessfulResponseMapper<BaseRole>.Instance, log, timeout);
        }

        public Task<OperationResult<IList<BaseRole>>> GetServiceRoles(GetServiceRolesRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.GetServiceRoles(request, sessionId), RequestStrategy.Forking2, 
                OperationResultFactory<IList<BaseRole>>.Instance, SuccessfulResponseMapper<IList<BaseRole>>.Instance, log, timeout);
        }

        public Task<OperationResult> AddRole(AddRoleRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.AddRole(request, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult> PatchRole(PatchRoleRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.PatchRole(request, sessionId), RequestStrategy.Sequential2, log: log, timeout: timeout);
        }

        public Task<OperationResult<Portal.DataModel.CerberusV2.SearchResponse<RolePermissions>>> SearchAsync(SearchRolesWithPermittedObjectsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // The CerberusV2 SearchResponse is named in full because both the Cerberus and
            // CerberusV2 model namespaces are imported here.
            return sender.SendAsync<Portal.DataModel.CerberusV2.SearchResponse<RolePermissions>>(factory.SearchWithPermittedObjects(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult<Portal.DataModel.CerberusV2.SearchResponse<BaseRole>>> SearchByPrefixAsync(SearchRolesByPrefixRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<Portal.DataModel.CerberusV2.SearchResponse<BaseRole>>(factory.SearchByPrefix(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }
    }
}
