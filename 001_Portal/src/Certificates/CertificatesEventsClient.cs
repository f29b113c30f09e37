/*
 * Reads the certificate event feed. A request factory builds GET requests without a session id,
 * and a sender tied to the events response handler sends them with Sequential1. The two methods
 * differ only in the feed path and in the event type the response is read as.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using System;
using System.Threading.Tasks;
using Vostok.Logging.Abstractions;

namespace Portal.Certificates
{
    internal class CertificatesEventsClient : ICertificatesEventsClient
    {
        private readonly CertificatesEventsRequestFactory factory;
        private readonly ILog log;
        private readonly ClusterClientRequestSender clusterClientSender;
        /// <summary>
        /// The sender is built with the response handler for ServiceType.Events rather than the
        /// certificates one.
        /// </summary>
        internal CertificatesEventsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new CertificatesEventsRequestFactory(settings.AuthProvider);
            clusterClientSender = new ClusterClientRequestSender(clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Events), settings.DefaultTimeout, log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Marked obsolete in favour of GetEventsAsyncV2; it reads events as CertificatesEvent
        /// instead of CertificatesEventV2.
        /// </summary>
        [Obsolete("Use GetEventsAsyncV2")]
        public Task<OperationResult<EventsResponse<CertificatesEvent>>> GetEventsAsync(EventsRequest request,
            TimeSpan? timeout = null, string sessionId = null)
        {
            return clusterClientSender.SendAsync<EventsResponse<CertificatesEvent>>(
                factory.EventsRequest(request), RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult<EventsResponse<CertificatesEventV2>>> GetEventsAsyncV2(EventsRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            return clusterClientSender.SendAsync<EventsResponse<CertificatesEventV2>>(
                factory.EventsRequestV2(request), RequestStrategy.Sequential1, log, timeout);
        }
    }
}
