/*
 * Room moderator choice. All is 0, which makes it the default value.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum RoomModeratorType
    {
        All = 0,
        Owner = 1
    }
}
