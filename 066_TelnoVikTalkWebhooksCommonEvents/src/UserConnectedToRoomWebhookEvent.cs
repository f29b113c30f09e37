using TelnoVik.Talk.Common.Events;

namespace TelnoVik.Talk.Webhooks.Common.Events
{
    /// <summary>
    /// Tells the domain's webhooks that a user joined a room; IsAnonymous says whether UserKey or AnonymousId names the user.
    /// </summary>
    public class UserConnectedToRoomWebhookEvent : WebhookEventBase
    {
        public override WebhookEventType EventType => WebhookEventType.UserConnectedToRoom;

        public string RoomName { get; set; }

        public bool IsAnonymous { get; set; }

        public string UserKey { get; set; }

        public string AnonymousId { get; set; }
    }
}
