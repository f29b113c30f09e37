/*
 * Publishes webhook events when a user connects to or disconnects from a room. Each method builds
 * the event from its arguments, asks the inherited NeedToSendEvent check, and hands the event to
 * the message sender only when that check returns true. The domain and webhooks caches go to the
 * base class; only the message sender is kept here.
 */
using System.Threading.Tasks;

using Backyard.Messaging;

using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Services;

namespace TelnoVik.Talk.Rooms.Webhooks;

public class WebhooksRoomSender : WebhooksSenderBase, IWebhooksRoomSender
{
    public WebhooksRoomSender(IMessageSender messageSender,
                              IDomainsCache  domainsCache,
                              IWebhooksCache webhooksCache)
        : base(domainsCache, webhooksCache)
    {
        _messageSender = messageSender;
    }

    /// <summary>
    /// The domain id may be null for connections but is required for disconnections.
    /// </summary>
    public async Task SendUserConnectedToRoomEvent(string roomName, string? domainId, bool isAnonymous, string? userKey, string? anonymousId)
    {
        var @event = new UserConnectedToRoomWebhookEvent
                     {
                             DomainId    = domainId,
                             RoomName    = roomName,
                             IsAnonymous = isAnonymous,
                             UserKey     = userKey,
                             AnonymousId = anonymousId,
                     };
        // When the check returns false the event is dropped silently, with no error raised to the
        // caller.
        if (await NeedToSendEvent(@event))
            await _messageSender.PublishEventAsync(@event);
    }

    public async Task SendUserDisconnectedFromRoomEvent(string roomName, string domainId, bool isAnonymous, string? userKey, string? anonymousId)
    {
        var @event = new UserDisconnectedFromRoomWebhookEvent
                     {
                             DomainId    = domainId,
                             RoomName    = roomName,
                             IsAnonymous = isAnonymous,
                             UserKey     = userKey,
                             AnonymousId = anonymousId
                     };
        if (await NeedToSendEvent(@event))
            await _messageSender.PublishEventAsync(@event);
    }

    private readonly IMessageSender _messageSender;
}
