/*
 * Zero is Unknown, the default for an unset status.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public enum UserStatus
    {
        Unknown = 0,
        DoNotDisturb = 1,
        InMeeting = 2,
        Online = 3
    }
}
