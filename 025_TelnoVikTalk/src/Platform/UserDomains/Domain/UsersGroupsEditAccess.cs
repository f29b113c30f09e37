/*
 * Who may edit user groups. OnlyOwners is 0, which makes it the default value.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public enum UsersGroupsEditAccess
{
    OnlyOwners,
    All
}
