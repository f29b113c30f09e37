/*
 * Declares two event reads driven by one AuthorizatorEventRequest, for ACL events and binding
 * events, each returned as an EventsResponse of its event type, with the same optional timeout and
 * sessionId as IAuthorizatorClient.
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
    public interface IAuthorizatorEventsClient
    {
        Task<OperationResult<EventsResponse<ACLEvent>>> GetACLEventsAsync(AuthorizatorEventRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<BindingEvent>>> GetBindingEventsAsync(AuthorizatorEventRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
