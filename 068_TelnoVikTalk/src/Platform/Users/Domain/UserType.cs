/*
 * Normal comes first, so it is the default value.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public enum UserType
    {
        Normal,
        Kiosk,
        Guest
    }
}
