/*
 * Presence transitions carried in a status state update; numbering starts at 1.
 */
namespace Talk.Platform.EventBus.Api.Models.Presence;
public enum PresenceEvent
{
    Online = 1,
    OnlineManual = 2,
    Offline = 3,
    EnterMeeting = 4,
    LeaveMeeting = 5,
    Dnd = 6
}
