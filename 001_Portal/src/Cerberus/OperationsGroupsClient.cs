/*
 * Wraps the Cerberus operations-group endpoints: creating, listing, updating and deleting groups
 * for a service. Requests come from OperationsGroupsRequestsFactory, built with the auth provider,
 * and go through one sender bound to the Cerberus response handler. The three writes use
 * Sequential2 and return results with no body. The list call uses Forking3 and decodes a
 * GetOperationsGroupsResponse. JobsClient sits on top of this class and maps its groups to jobs.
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
    internal class OperationsGroupsClient : IOperationsGroupsClient
    {
        private readonly OperationsGroupsRequestsFactory factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// UnderlyingClientSettings is optional. When it is null, the sender receives a null
        /// cluster setup rather than a converted one.
        /// </summary>
        internal OperationsGroupsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new OperationsGroupsRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult> CreateOperationsGroup(CreateOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.CreateOperationsGroup(request, sessionId),
                RequestStrategy.Sequential2,
                OperationResultFactory.Instance,
                SuccessfulResponseMapper.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// JobsClient.GetJobs reads OperationsGroups from this response body, so any change to its
        /// shape also affects the job mapping.
        /// </summary>
        public Task<OperationResult<GetOperationsGroupsResponse>> GetOperationsGroups(GetOperationsGroupsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.GetOperationsGroups(request, sessionId),
                RequestStrategy.Forking3,
                OperationResultFactory<GetOperationsGroupsResponse>.Instance,
                SuccessfulResponseMapper<GetOperationsGroupsResponse>.Instance,
                log,
                timeout);
        }

        public Task<OperationResult> UpdateOperationsGroup(UpdateOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.UpdateOperationsGroup(request, sessionId),
                RequestStrategy.Sequential2,
                OperationResultFactory.Instance,
                SuccessfulResponseMapper.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Delete, like create and update, reports only success or failure, through the non-generic
        /// result factory and mapper.
        /// </summary>
        public Task<OperationResult> DeleteOperationsGroup(DeleteOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.DeleteOperationsGroup(request, sessionId),
                RequestStrategy.Sequential2,
                OperationResultFactory.Instance,
                SuccessfulResponseMapper.Instance,
                log,
                timeout);
        }
    }
}
