/*
 * Makes the same three auth-constraint calls as the V2 client, but through
 * ConstraintRequestsFactoryV2_1, with the get and set bodies typed from
 * Portal.DataModel.CerberusV2_1. Every call uses Forking2 and the one sender built in the
 * constructor. Reset still takes the imported request type and returns a result with no body.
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
    /// <summary>
    /// The class is public but its constructor is internal, so code outside the assembly cannot
    /// construct it directly. Such code obtains an instance through a property such as
    /// ManagementClient.ConstraintsV2_1.
    /// </summary>
    public class ConstraintsClientV2_1 : IConstraintsClientV2_1
    {
        private readonly ConstraintRequestsFactoryV2_1 factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        internal ConstraintsClientV2_1(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ConstraintRequestsFactoryV2_1(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// The V2_1 types are fully qualified because an AuthModeConstraints type also resolves
        /// through the same imports, as the V2 client's unqualified use shows. The request
        /// parameter here is still the imported type.
        /// </summary>
        public Task<OperationResult<Portal.DataModel.CerberusV2_1.AuthModeConstraints>> GetAuthConstraintsAsync(
            GetAuthConstraintsRequest request,
            TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync(
                factory.GetAuthConstraints(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory<Portal.DataModel.CerberusV2_1.AuthModeConstraints>.Instance,
                SuccessfulResponseMapper<Portal.DataModel.CerberusV2_1.AuthModeConstraints>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Set takes the V2_1 SetAuthConstraintsRequest, while get and reset keep the imported
        /// request types.
        /// </summary>
        public Task<OperationResult<Portal.DataModel.CerberusV2_1.AuthModeConstraints>> SetAuthConstraintsAsync(
            Portal.DataModel.CerberusV2_1.SetAuthConstraintsRequest request,
            TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync(
                factory.SetAuthConstraints(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory<Portal.DataModel.CerberusV2_1.AuthModeConstraints>.Instance,
                SuccessfulResponseMapper<Portal.DataModel.CerberusV2_1.AuthModeConstraints>.Instance,
                log,
                timeout);
        }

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
