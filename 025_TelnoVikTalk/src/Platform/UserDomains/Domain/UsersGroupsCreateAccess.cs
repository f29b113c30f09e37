/*
 * Who may create user groups. All is 0, which makes it the default value.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public enum UsersGroupsCreateAccess
{
    All,
    Admins
}
