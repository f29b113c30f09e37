namespace TelnoVik.Talk.UserRoles.WebService.Api.Resources;

public record ApiChangeResourceAccessRequest
{
    /// <summary>
    /// Keys and values are plain strings; which side holds the user and which the role is not fixed
    /// by this type.
    /// </summary>
    public Dictionary<string, string>? ResourceUserRoles { get; init; }
    public ApiResourceLinkAccess? LinkAccess { get; init; }
}

public record ApiResourceAccess(ApiResourceUsers? UsersAccess, ApiResourceLinkAccess? LinkAccess);

// Repeat of an enum of ApiLinkAccessScope.cs / ApiResourceType.cs (under other members): built once, from those files.
#if USER_ROLES_RESOURCE_ENUMS_REPEAT
public enum ApiLinkAccessScope
{
    LinkAdmin,
    Authorized,
}
#endif

/// <summary>
/// RoleId and Permissions are both optional, so a link access may name a scope alone.
/// </summary>
public record ApiResourceLinkAccess(ApiLinkAccessScope Scope, string? RoleId, ApiResourcePermission[]? Permissions);

public record ApiResourcePermission(string Id);

public record ApiResourceRole(string RoleId, ApiResourcePermission[]? Permissions);

// Repeat of an enum of ApiLinkAccessScope.cs / ApiResourceType.cs (under other members): built once, from those files.
#if USER_ROLES_RESOURCE_ENUMS_REPEAT
public enum ApiResourceType
{
    Resource,
    Dir
}
#endif

public record ApiResourceRoles(ApiResourceType Type, ApiResourceRole[]? Roles);

public record ApiResourceUser(string UserId, ApiResourceRole ResourceRole);

/// <summary>
/// Users may be null as well as empty.
/// </summary>
public record ApiResourceUsers(IEnumerable<ApiResourceUser>? Users);
