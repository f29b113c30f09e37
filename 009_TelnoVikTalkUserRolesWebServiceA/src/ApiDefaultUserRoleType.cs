/*
 * Default role kinds start at 1, so an unset zero matches no member.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api;

public enum ApiDefaultUserRoleType
{
    User = 1,
    AnonymousUser = 2,
    Guest = 3,
}
