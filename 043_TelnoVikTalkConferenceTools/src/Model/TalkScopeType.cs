/*
 * Scope categories numbered 1 to 9. The default value zero matches no member.
 */
namespace TelnoVik.Talk.ConferenceTools.Model;

public enum TalkScopeType
{
    Profiles = 1,
    Calendar = 2,
    Rooms = 3,
    Reporting = 4,
    Kiosk = 5,
    Recording = 6,
    Routing = 7,
    OnlineStats = 8,
    Applications = 9,
}
