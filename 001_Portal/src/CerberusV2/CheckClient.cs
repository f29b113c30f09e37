/*
 * Runs Cerberus access checks for roles, objects and constraints. A request factory built from the
 * auth provider turns each check request into an HTTP request, and a Cerberus-bound sender sends
 * it with MinimalTimeFirstFireForking3. Each call passes a result factory and mapper pair, so the
 * caller gets a check-specific result type rather than an OperationResult wrapper.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using Vostok.Logging.Abstractions;

namespace Portal.CerberusV2
{
    internal class CheckClient : ICheckClient
    {
        private readonly CheckRequestsFactory factory;
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;

        /// <summary>
        /// The settings' DefaultTimeout is fixed into the sender here, while each call also passes
        /// its own timeout argument through to the sender.
        /// </summary>
        internal CheckClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new CheckRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(clusterClientFactory, 
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus), 
                settings.DefaultTimeout, 
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }
        
        public Task<CheckRolesResult> CheckRolesAsync(CheckRolesRequest request, System.TimeSpan? timeout = null)
        {
            return sender.SendAsync(factory.CheckRoles(request), RequestStrategy.MinimalTimeFirstFireForking3,
                CheckRolesResultFactory.Instance, CheckRolesResultMapper.Instance, log, timeout);
        }

        /// <summary>
        /// Both CheckObjectsAsync overloads share one result factory and mapper. Only the request
        /// factory overload differs, chosen by the argument type: by name or by hierarchy level.
        /// </summary>
        public Task<CheckObjectsResult> CheckObjectsAsync(CheckObjectsByNameRequest request, System.TimeSpan? timeout = null)
        {
            return sender.SendAsync(factory.CheckObjects(request), RequestStrategy.MinimalTimeFirstFireForking3,
                CheckObjectsResultFactory.Instance, CheckObjectsResultMapper.Instance, log, timeout);
        }

        public Task<CheckObjectsResult> CheckObjectsAsync(CheckObjectsByHierarchyLevelRequest request, System.TimeSpan? timeout = null)
        {
            return sender.SendAsync(factory.CheckObjects(request), RequestStrategy.MinimalTimeFirstFireForking3,
                CheckObjectsResultFactory.Instance, CheckObjectsResultMapper.Instance, log, timeout);
        }

        public Task<CheckConstraintsResult> CheckConstraintsAsync(CheckConstraintsRequest request, System.TimeSpan? timeout = null)
        {
            return sender.SendAsync(factory.CheckConstraints(request), RequestStrategy.MinimalTimeFirstFireForking3,
                CheckConstraintsResultFactory.Instance, CheckConstraintsResultMapper.Instance, log, timeout);
        }

        /// <summary>
        /// Takes the CerberusV2_1 request model, fully qualified because the V2
        /// CheckConstraintsRequest is imported. It maps the reply with the same constraints factory
        /// and mapper as CheckConstraintsAsync, so both versions return CheckConstraintsResult.
        /// </summary>
        public Task<CheckConstraintsResult> CheckConstraintsAsyncV2_1(Portal.DataModel.CerberusV2_1.CheckConstraintsRequest request, System.TimeSpan? timeout = null)
        {
            return sender.SendAsync(factory.CheckConstraintsV2_1(request), RequestStrategy.MinimalTimeFirstFireForking3,
                CheckConstraintsResultFactory.Instance, CheckConstraintsResultMapper.Instance, log, timeout);
        }
    }
}
