/*
 * Kinds of event on the bus; numbering starts at 1, so 0 names no member.
 */
namespace Talk.Platform.EventBus.Api.Models
{
    public enum EventType
    {
        PresenceStatus = 1,

        PresenceHeartbeat = 2
    }
}
