/*
 * Numbers differ from UserStatus: Online is 2 here and 3 there.
 */
namespace TelnoVik.Talk.Platform.Users.Domain;

public enum UserPresenceStatus
{
    Unknown = 0,
    Offline = 1,
    Online = 2,
    InMeeting = 3,
    DoNotDisturb = 4
}
