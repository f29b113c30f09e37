/*
 * Manages operations groups in Cerberus through the Portal.DataModel.Cerberus request types. Each
 * method builds a request with OperationsGroupsRequestsFactory and passes it to the sender with an
 * explicit result factory and SuccessfulResponseMapper. Because of that, the generic argument
 * names the full result type rather than just the payload. Create, update and delete use
 * Sequential2, and the read uses Forking3.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using static Portal.ClientEx.Common.ClusterClient.IClusterClientRequestSenderExtensions;

namespace Portal.CerberusV2
{
    internal class OperationsGroupsClient : IOperationsGroupsClient
    {
        private readonly OperationsGroupsRequestsFactory factory;
        private readonly Vostok.Logging.Abstractions.ILog log;
        private readonly IClusterClientRequestSender sender;

        internal OperationsGroupsClient(Common.ClientSettings settings, IClusterClientFactory clusterClientFactory)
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

        /// <summary>
        /// SendAsync&lt;OperationResult&gt; with the non-generic factory and mapper produces a
        /// result with no payload; these method names carry no Async suffix although they return
        /// tasks.
        /// </summary>
        public Task<OperationResult> CreateOperationsGroup(CreateOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<OperationResult>(factory.CreateOperationsGroup(request, sessionId), RequestStrategy.Sequential2,
                OperationResultFactory.Instance, SuccessfulResponseMapper.Instance, log, timeout);
        }

        public Task<OperationResult<GetOperationsGroupsResponse>> GetOperationsGroups(GetOperationsGroupsRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            // The factory and mapper are closed over GetOperationsGroupsResponse, so the payload
            // type they produce matches the OperationResult<GetOperationsGroupsResponse> the
            // method declares.
            return sender.SendAsync<OperationResult<GetOperationsGroupsResponse>>(factory.GetOperationsGroups(request, sessionId), RequestStrategy.Forking3,
                OperationResultFactory<GetOperationsGroupsResponse>.Instance, SuccessfulResponseMapper<GetOperationsGroupsResponse>.Instance, log, timeout);
        }

        public Task<OperationResult> UpdateOperationsGroup(UpdateOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<OperationResult>(factory.UpdateOperationsGroup(request, sessionId), RequestStrategy.Sequential2,
                OperationResultFactory.Instance, SuccessfulResponseMapper.Instance, log, timeout);
        }

        /// <summary>
        /// Same shape as create and update; only the factory method that builds the request
        /// differs.
        /// </summary>
        public Task<OperationResult> DeleteOperationsGroup(DeleteOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<OperationResult>(factory.DeleteOperationsGroup(request, sessionId), RequestStrategy.Sequential2,
                OperationResultFactory.Instance, SuccessfulResponseMapper.Instance, log, timeout);
        }
    }
}
