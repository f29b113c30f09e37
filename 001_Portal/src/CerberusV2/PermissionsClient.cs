/*
 * Reads and writes Cerberus permissions. PermissionsRequestsFactory builds each request from a
 * typed request and session id, and one sender configured with the Cerberus response handler
 * executes it. Reads, including the batch and cumulative ones, use Forking2; SetAsync, the only
 * write, uses Sequential2. The GetAsync and BatchGetAsync overloads are chosen at compile time by
 * request type, either role-based or principal-based.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using static Portal.ClientEx.Common.ClusterClient.IClusterClientRequestSenderExtensions;

namespace Portal.CerberusV2
{
    internal class PermissionsClient : IPermissionsClient
    {
        private readonly PermissionsRequestsFactory factory;
        private readonly Vostok.Logging.Abstractions.ILog log;
        private readonly IClusterClientRequestSender sender;

        internal PermissionsClient(Common.ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new PermissionsRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Role and principal lookups return the same GetPermissionsPesponse type; only the factory
        /// overload, picked by the request type, differs.
        /// </summary>
        public Task<OperationResult<GetPermissionsPesponse>> GetAsync(GetRolePermissionsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<GetPermissionsPesponse>(factory.Get(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult<GetPermissionsPesponse>> GetAsync(GetPrincipalPermissionsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<GetPermissionsPesponse>(factory.Get(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Each batch kind has its own request and response types, so a role batch cannot be passed
        /// where a principal batch is expected.
        /// </summary>
        public Task<OperationResult<GetRolesPermissionsBatchResponse>> BatchGetAsync(GetRolesPermissionsBatchRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<GetRolesPermissionsBatchResponse>(factory.BatchGet(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult<GetPrincipalsPermissionsBatchResponse>> BatchGetAsync(GetPrincipalsPermissionsBatchRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<GetPrincipalsPermissionsBatchResponse>(factory.BatchGet(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// The only write in this client; it returns a payload-free OperationResult.
        /// </summary>
        public Task<OperationResult> SetAsync(SetPermissionsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.Set(request, sessionId), RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// Takes the same GetPrincipalPermissionsRequest as the principal GetAsync overload, but
        /// factory.GetCumulative builds a different request and the result is a
        /// GetCumulativePermissionsResponse. The method called, not the request, decides which
        /// answer comes back.
        /// </summary>
        public Task<OperationResult<GetCumulativePermissionsResponse>> GetCumulativeAsync(GetPrincipalPermissionsRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync<GetCumulativePermissionsResponse>(factory.GetCumulative(request, sessionId), RequestStrategy.Forking2,
                                                                      log, timeout);
        }
    }
}
