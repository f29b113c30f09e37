/*
 * Reads and updates a principal's role assignments in the Cerberus service. The constructor builds
 * a request factory from the auth provider and a sender tied to the Cerberus response handler.
 * Each public method turns its request into an HTTP request through the factory and hands it to
 * the sender with a fixed strategy, the shared log and the caller's timeout.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;

namespace Portal.CerberusV2
{
    internal class AssignmentsClient : IAssignmentsClient
    {
        private readonly AssignmentsRequestsFactory factory;
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;

        /// <summary>
        /// When UnderlyingClientSettings is null, the ?. operator passes null as the cluster setup
        /// instead of throwing.
        /// </summary>
        internal AssignmentsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new AssignmentsRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult<PrincipalAssignments>> GetPrincipalAssignments(GetPrincipalAssignmentsRequest request, System.TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync<PrincipalAssignments>(factory.GetPrincipalRoles(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult<RolesNamesList>> UpdatePrincipalAssignments(UpdatePrincipalAssignmentsRequest request,
            System.TimeSpan? timeout = null, string sessionId = null)
        {
            // Updates go out with Sequential2, unlike the Forking2 used for the read above.
            return sender.SendAsync<RolesNamesList>(factory.UpdatePrincipalRoles(request, sessionId), RequestStrategy.Sequential2, log, timeout);
        }
    }
}
