/*
 * None is zero and the default; Active and Inactive follow.
 */
namespace TelnoVik.Talk.Platform.Users.Enums
{
    public enum UserState
    {
        None = 0,
        Active = 1,
        Inactive = 2
    }
}
