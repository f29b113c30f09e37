/*
 * Declares reading certificate events from an EventsRequest in two shapes: GetEventsAsync yields
 * CertificatesEvent items and GetEventsAsyncV2 yields CertificatesEventV2 items, each inside an
 * EventsResponse.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using System;
using System.Threading.Tasks;
using Vostok.Logging.Abstractions;


namespace Portal.Certificates
{
    public interface ICertificatesEventsClient
    {
        Task<OperationResult<EventsResponse<CertificatesEvent>>> GetEventsAsync(EventsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<CertificatesEventV2>>> GetEventsAsyncV2(EventsRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
