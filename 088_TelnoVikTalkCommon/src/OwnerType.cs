/*
 * Owner kinds. User is 0, so an unset value reads as User.
 */
namespace TelnoVik.Talk.Common
{
    public enum OwnerType
    {
        User,
        Application,
        Anonymous,
    }
}
