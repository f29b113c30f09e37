/*
 * Calls the V2 Cerberus endpoints for authentication-mode constraints: get, set and reset. Each
 * request is built by ConstraintRequestsFactoryV2 and sent with the Forking2 strategy.
 * Construction mirrors the V1 constraints client: one factory from the auth provider and one
 * sender bound to the Cerberus response handler and the default timeout.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;

namespace Portal.Cerberus
{
    internal class ConstraintsClientV2 : IConstraintsClientV2
    {
        private readonly ConstraintRequestsFactoryV2 factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        internal ConstraintsClientV2(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ConstraintRequestsFactoryV2(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Get and set both decode an AuthModeConstraints body, so a caller reads the result of a
        /// set the same way as the result of a get.
        /// </summary>
        public Task<OperationResult<AuthModeConstraints>> GetAuthConstraintsAsync(GetAuthConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.GetAuthConstraints(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory<AuthModeConstraints>.Instance,
                SuccessfulResponseMapper<AuthModeConstraints>.Instance,
                log,
                timeout);
        }

        public Task<OperationResult<AuthModeConstraints>> SetAuthConstraintsAsync(SetAuthConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.SetAuthConstraints(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory<AuthModeConstraints>.Instance,
                SuccessfulResponseMapper<AuthModeConstraints>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Reset uses the non-generic result factory and mapper, so its result carries no body. The
        /// public name says reset, but the factory method it calls is ClearAuthConstraints.
        /// </summary>
        public Task<OperationResult> ResetAuthConstraintsAsync(ResetAuthConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.ClearAuthConstraints(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory.Instance,
                SuccessfulResponseMapper.Instance,
                log,
                timeout);
        }
    }
}
