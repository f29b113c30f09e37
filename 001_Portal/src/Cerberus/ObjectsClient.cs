/*
 * Sends Cerberus object requests by name: reading one object, listing a service's objects, and
 * creating, updating and deleting objects. Each method asks ObjectsRequestsFactory for a request
 * and sends it through the single sender built in the constructor. Reads use Forking2, create uses
 * Sequential1, and update and delete use Sequential2.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;
using Vostok.Logging.Abstractions;
using Object = Portal.DataModel.Cerberus.Entities.Object;

namespace Portal.Cerberus
{
    internal class ObjectsClient : IObjectsClient
    {
        private readonly ObjectsRequestsFactory factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;

        internal ObjectsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ObjectsRequestsFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// A single-object read names the object through GetObjectByNameRequest and decodes the
        /// body into the aliased entity Object.
        /// </summary>
        public Task<OperationResult<Object>> GetObject(GetObjectByNameRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.GetObject(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory<Object>.Instance,
                SuccessfulResponseMapper<Object>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// The listing comes back as a SearchResponse of objects rather than a plain list, so
        /// callers read the items through that wrapper.
        /// </summary>
        public Task<OperationResult<SearchResponse<Object>>> GetServiceObjects(GetServiceObjectsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.GetObjects(request, sessionId),
                RequestStrategy.Forking2,
                OperationResultFactory<SearchResponse<Object>>.Instance,
                SuccessfulResponseMapper<SearchResponse<Object>>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Create is the only call here that uses Sequential1, and it decodes an Object as its
        /// body.
        /// </summary>
        public Task<OperationResult<Object>> CreateObject(CreateObjectRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.CreateObject(request, sessionId),
                RequestStrategy.Sequential1,
                OperationResultFactory<Object>.Instance,
                SuccessfulResponseMapper<Object>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Update and delete use the shorter SendAsync overload, which takes no result factory or
        /// mapper and returns an OperationResult with no body.
        /// </summary>
        public Task<OperationResult> UpdateObject(UpdateObjectByNameRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.UpdateObject(request, sessionId),
                RequestStrategy.Sequential2,
                log,
                timeout);
        }

        public Task<OperationResult> DeleteObject(DeleteObjectByNameRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.DeleteObject(request, sessionId),
                RequestStrategy.Sequential2,
                log,
                timeout);
        }
    }
}
