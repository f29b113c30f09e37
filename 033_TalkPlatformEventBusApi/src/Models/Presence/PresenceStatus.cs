/*
 * Presence states used in status events and responses, separate from PresenceEvent transitions.
 */
namespace Talk.Platform.EventBus.Api.Models.Presence
{
    public enum PresenceStatus
    {
        Offline = 1,
        Online = 2,
        Dnd = 3,
        OnMeeting = 4
    }
}
