/*
 * Event payload pairing a user ID with a presence status.
 */
namespace Talk.Platform.EventBus.Api.Models.Presence
{
    public class PresenceStatusEventPayload
    {
        public PresenceStatus Status { get; init; }

        public string UserId { get; init; }
    }
}
