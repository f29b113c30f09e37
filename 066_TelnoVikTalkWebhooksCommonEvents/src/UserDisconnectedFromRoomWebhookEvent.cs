using TelnoVik.Talk.Common.Events;

namespace TelnoVik.Talk.Webhooks.Common.Events
{
    /// <summary>
    /// Tells the domain's webhooks that a user left a room; IsAnonymous says whether UserKey or AnonymousId names the user.
    /// </summary>
    public class UserDisconnectedFromRoomWebhookEvent : WebhookEventBase
    {
        public override WebhookEventType EventType => WebhookEventType.UserDisconnectedFromRoom;

        public string RoomName { get; set; }

        public bool IsAnonymous { get; set; }

        public string UserKey { get; set; }

        public string AnonymousId { get; set; }
    }
}
