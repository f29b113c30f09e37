/*
 * Client for reading authorizator change events, ACL events and binding events. Each call builds a
 * GET through AuthorizatorEventsRequestFactory and sends it with Sequential1 through its own
 * sender. That sender is built from the cluster client factory passed in and the Events response
 * handler.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Portal.DataModel.Authorizator;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Vostok.Logging.Abstractions;

namespace Portal.Authorizator
{
    public class AuthorizatorEventsClient : IAuthorizatorEventsClient
    {
        private readonly ILog log;
        private readonly AuthorizatorEventsRequestFactory factory;
        private readonly IClusterClientRequestSender sender;

        internal AuthorizatorEventsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new AuthorizatorEventsRequestFactory(settings.AuthProvider);
            
            // Same construction as the main client except that the response handler is for
            // ServiceType.Events; a null UnderlyingClientSettings gives a null setup.
            sender = new ClusterClientRequestSender(
                 clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Events),
                settings.DefaultTimeout,
                log,
                 settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// The caller's request object supplies the event filter, and the reply is wrapped in
        /// EventsResponse&lt;ACLEvent&gt;.
        /// </summary>
        public Task<OperationResult<EventsResponse<ACLEvent>>> GetACLEventsAsync(AuthorizatorEventRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<EventsResponse<ACLEvent>>(factory.ACLEventsRequest(request), RequestStrategy.Sequential1, log, timeout);
        }

        /// <summary>
        /// Differs from the ACL call only in the path and the BindingEvent reply type.
        /// </summary>
        public Task<OperationResult<EventsResponse<BindingEvent>>> GetBindingEventsAsync(AuthorizatorEventRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<EventsResponse<BindingEvent>>(factory.BindingEventsRequest(request), RequestStrategy.Sequential1, log, timeout);
        }
    }
}
