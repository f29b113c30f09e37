/*
 * Immutable query settings for fetching users. Every member is optional, the include flags default
 * to false, and OrderByPermissions defaults to true.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public record GetUsersOptions(int? Skip = null, int? Top = null, string? Query = null, string[]? Emails = null, bool IncludeDisabled = false, bool OrderByPermissions = true, string? Post = null, bool IncludeRemoved = false, bool IncludeDeletedBySelf = false, string[]? UserIds = null, UserType[]? UserTypes = null, UserFeatureLimitFilter? UserFeatureLimitFilter = null, bool OrderByTypeAndSurname = false);
}
