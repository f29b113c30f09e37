/*
 * Who may moderate a room; All is zero, the default.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public enum RoomModeratorType
    {
        All = 0,
        Owner = 1
    }
}
