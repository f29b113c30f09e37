/*
 * Sends object-related requests to Cerberus. ObjectsRequestsFactory turns each typed request plus
 * session id into a request, and the shared sender executes it with the Cerberus response handler.
 * Dropping rights tied to an object uses Sequential2, while both searches use Forking2.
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
    internal class ObjectsClient : IObjectsClient
    {
        private readonly ObjectsRequestsFactory factory;
        private readonly Vostok.Logging.Abstractions.ILog log;
        private readonly IClusterClientRequestSender sender;

        internal ObjectsClient(Common.ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ObjectsRequestsFactory(settings.AuthProvider);
            // Built once per client; a null UnderlyingClientSettings yields a null cluster setup
            // through the null-conditional.
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult> DropAsync(DeleteRightsWithObjectRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(factory.Drop(request, sessionId), RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// The two SearchAsync overloads are told apart by request type: a prefix search returns
        /// SearchObjectsResponse, and a children search returns a SearchResponse of Object.
        /// </summary>
        public Task<OperationResult<SearchObjectsResponse>> SearchAsync(SearchByPrefixRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<SearchObjectsResponse>(factory.Search(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Object is qualified with its namespace because both System and DataModel.CerberusV2 are
        /// imported; a bare Object would not resolve to the Cerberus type.
        /// </summary>
        public Task<OperationResult<SearchResponse<DataModel.CerberusV2.Object>>> SearchAsync(SearchChildrenRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<SearchResponse<DataModel.CerberusV2.Object>>(factory.Search(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }
    }
}
