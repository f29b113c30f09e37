/*
 * Sends Cerberus principal-assignment requests through a cluster client. The constructor builds a
 * request factory from the auth provider and a sender set up with the Cerberus response handler,
 * default timeout, log and optional underlying settings. Each public method builds a request
 * through the factory and hands it to that one shared sender with a fixed strategy.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Portal.Common.Cerberus;
using Vostok.Logging.Abstractions;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Vostok.Clusterclient.Core;

namespace Portal.Cerberus
{
    using DataModel = Portal.DataModel.Cerberus;
    internal class AssignmentsClient : IAssignmentsClient
    {
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;
        private readonly AssignmentsRequestsFactory factory;

        internal AssignmentsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            this.log = settings.VostokLog;
            this.factory = new AssignmentsRequestsFactory(settings.AuthProvider);
            // When UnderlyingClientSettings is null, the null-conditional passes a null setup to
            // the sender instead of throwing.
            this.sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus), 
                settings.DefaultTimeout, 
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// The read goes out with Forking2 and the update below with Sequential2. In both,
        /// sessionId goes to the request factory and timeout to the sender.
        /// </summary>
        public Task<OperationResult<DataModel.PrincipalAssignments>> GetPrincipalAssignments(GetPrincipalAssignmentsRequest request, TimeSpan? timeout = null, string sessionId = null)
            => this.sender.SendAsync<DataModel.PrincipalAssignments>(factory.GetPrincipalRoles(request, sessionId), RequestStrategy.Forking2, log, timeout);

        public Task<OperationResult<DataModel.RolesNamesList>> UpdatePrincipalAssignments(UpdatePrincipalAssignmentsRequest request, TimeSpan? timeout = null, string sessionId = null)
            => this.sender.SendAsync<DataModel.RolesNamesList>(factory.UpdatePrincipalRoles(request, sessionId), RequestStrategy.Sequential2, log, timeout);
    }
}
