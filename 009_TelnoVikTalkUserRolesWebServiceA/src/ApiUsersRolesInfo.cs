/*
 * Pairs one user id with that user's role entries; both members are init-only.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api;

public class ApiUsersRolesInfo
{
    public string UserId { get; init; }
    public ApiUserRoleInfo[] Roles { get; init; }
}
