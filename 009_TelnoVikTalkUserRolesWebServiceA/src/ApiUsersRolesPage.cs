/*
 * A page of user-role sets; all three members must be set when it is created, though the timestamp
 * may be null.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api;

public sealed class ApiUsersRolesPage
{
    public required string NextPageToken { get; init; }
    public required DateTime? LastUserRolesCreatedAt { get; init; }
    public required ApiUserRoles[] UsersRoles { get; init; }
}
