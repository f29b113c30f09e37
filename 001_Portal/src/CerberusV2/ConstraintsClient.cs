/*
 * Reads, sets and clears the auth-mode constraints kept by the Cerberus service. The constructor
 * pairs a constraints request factory with a Cerberus-bound sender. Each method builds a request,
 * optionally tagged with a session id, and sends it with Forking2. It passes an operation-result
 * factory and a mapper that reads a successful response.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using AuthModeConstraints = Portal.DataModel.CerberusV2_1.AuthModeConstraints;
using SetAuthConstraintsRequest = Portal.DataModel.CerberusV2_1.SetAuthConstraintsRequest;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2_1;
using Vostok.Logging.Abstractions;

namespace Portal.CerberusV2
{
    /// <summary>
    /// The class is public, but its constructor is internal, so instances are created only from
    /// inside this assembly.
    /// </summary>
    public class ConstraintsClient : IConstraintsClient
    {
        private readonly ConstraintsRequestsFactory factory;
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;

        internal ConstraintsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ConstraintsRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult<AuthModeConstraints>> GetAuthConstraintsAsync(GetAuthConstraintsRequest request, System.TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync(factory.GetAuthConstraints(request, sessionId), RequestStrategy.Forking2,
                OperationResultFactory<AuthModeConstraints>.Instance, SuccessfulResponseMapper<AuthModeConstraints>.Instance, log, timeout);
        }

        public Task<OperationResult<AuthModeConstraints>> SetAuthConstraintsAsync(SetAuthConstraintsRequest request, System.TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync(factory.SetAuthConstraints(request, sessionId), RequestStrategy.Forking2,
                OperationResultFactory<AuthModeConstraints>.Instance, SuccessfulResponseMapper<AuthModeConstraints>.Instance, log, timeout);
        }

        /// <summary>
        /// Reset reads no response payload, so it uses the untyped OperationResult factory and
        /// mapper. Its request is built by ClearAuthConstraints.
        /// </summary>
        public Task<OperationResult> ResetAuthConstraintsAsync(ResetAuthConstraintsRequest request, System.TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.ClearAuthConstraints(request, sessionId), RequestStrategy.Forking2,
                OperationResultFactory.Instance, SuccessfulResponseMapper.Instance, log, timeout);
        }
    }
}
