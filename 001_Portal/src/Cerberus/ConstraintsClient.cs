/*
 * Sends Cerberus constraint requests for a service area and returns the decoded ConstraintsSet
 * wrapped in an OperationResult. The constructor builds one request factory and one cluster sender
 * from the client settings. Each public method asks the factory for a request and passes it to
 * that sender along with a strategy, the typed result factory, the response mapper, the log and
 * the caller's timeout. The two bulk calls, get-all and reset-all, use Forking3, while set and the
 * single-constraint resets use Sequential2.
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
    internal class ConstraintsClient : IConstraintsClient
    {
        private readonly ConstraintRequestsFactory factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// The sender receives the Cerberus response handler and settings.DefaultTimeout once,
        /// here. When UnderlyingClientSettings is null, the ?. yields null, so no cluster setup is
        /// passed.
        /// </summary>
        internal ConstraintsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ConstraintRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// The timeout argument may be null. It is handed to the sender unchanged on every call,
        /// separately from the default timeout stored at construction.
        /// </summary>
        public Task<OperationResult<ConstraintsSet>> GetAllAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.GetAll(area, sessionId),
                RequestStrategy.Forking3,
                OperationResultFactory<ConstraintsSet>.Instance,
                SuccessfulResponseMapper<ConstraintsSet>.Instance,
                log,
                timeout);
        }

        public Task<OperationResult<ConstraintsSet>> SetAsync(SetConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.SetConstrains(request, sessionId),
                RequestStrategy.Sequential2,
                OperationResultFactory<ConstraintsSet>.Instance,
                SuccessfulResponseMapper<ConstraintsSet>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// ResetAuthModeAsync and ResetIpAddressAsync differ only in the ConstraintType they pass
        /// to factory.ResetOne. Another single-constraint reset would follow the same shape.
        /// </summary>
        public Task<OperationResult<ConstraintsSet>> ResetAuthModeAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.ResetOne(area, ConstraintType.AuthenticationMode, sessionId),
                RequestStrategy.Sequential2,
                OperationResultFactory<ConstraintsSet>.Instance,
                SuccessfulResponseMapper<ConstraintsSet>.Instance,
                log,
                timeout);
        }

        public Task<OperationResult<ConstraintsSet>> ResetIpAddressAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.ResetOne(area, ConstraintType.IpAddress, sessionId),
                RequestStrategy.Sequential2,
                OperationResultFactory<ConstraintsSet>.Instance,
                SuccessfulResponseMapper<ConstraintsSet>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Unlike the single resets, this call goes through factory.ResetAll and uses the Forking3
        /// strategy, the same as GetAllAsync.
        /// </summary>
        public Task<OperationResult<ConstraintsSet>> ResetAllAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.ResetAll(area, sessionId),
                RequestStrategy.Forking3,
                OperationResultFactory<ConstraintsSet>.Instance,
                SuccessfulResponseMapper<ConstraintsSet>.Instance,
                log,
                timeout);
        }
    }
}
