/*
 * Request and response shapes for a user-roles web service: role and permission descriptions,
 * requests that change a user's roles or a default role, and product catalogues. Only two types
 * hold logic. The request that changes a user's roles checks itself for blank role ids. The
 * product factory stamps a model version computed from the finished object. Several types build on
 * one another by inheritance, such as full role over role info over role reference, so shared
 * fields are declared once.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.UserRoles.WebService.Api;

public class ApiChangeDefaultRoleRequest
{
    public ApiPermissionRef[]? PermissionRefs { get; init; }
    public TalkApiAuditLogInfo? AuditLogInfo { get; init; }
}

public class ApiChangeUserRolesRequest : IValidatableObject
{
    public string[]? AddedRoleIds { get; init; }
    public string[]? RemovedRoleIds { get; init; }
    public TalkApiAuditLogInfo? AuditLogInfo { get; init; }

    /// <summary>
    /// Each list is checked on its own, so one request yields zero, one or two results. A null or
    /// empty list passes. One blank entry, as in ["admin", " "], fails its whole list with a single
    /// message. Results are yielded lazily, so a check runs only as the caller enumerates.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (AddedRoleIds != null)
        {
            if (AddedRoleIds.Any(string.IsNullOrWhiteSpace))
                yield return new ValidationResult("Не указана роль для добавления");
        }

        if (RemovedRoleIds != null)
        {
            if (RemovedRoleIds.Any(string.IsNullOrWhiteSpace))
                yield return new ValidationResult("Не указана роль для удаления");
        }
    }
}

public class ApiCreateUserRoleParams
{
    public string? RoleId { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// The null-forgiving default leaves this null until a binder or caller assigns it.
    /// </summary>
    public ApiUserRolePermissionParam[] Permissions { get; set; } = null!;
    public TalkApiAuditLogInfo? AuditLogInfo { get; set; }
}

public class ApiPermissionRef
{
    public string? ProductId { get; init; }
    public string? PermissionId { get; init; }
}

public class ApiPermissionValue : ApiPermissionRef
{
    public bool Disabled { get; init; }
}

public class ApiProduct
{
    public string? Title { get; init; }
    public ApiProductPredefinedUserRole[]? PredefinedRoles { get; init; }
    public ApiProductPermission[]? Permissions { get; init; }

    /// <summary>
    /// This has a setter rather than init so that Create can assign it after the object initializer
    /// has finished.
    /// </summary>
    public string? ModelVersion { get; set; }
    public static ApiProduct Create(string title, ApiProductPredefinedUserRole[] predefinedRoles, ApiProductPermission[] permissions)
    {
        var result = new ApiProduct
                     {
                         Title = title,
                         PredefinedRoles = predefinedRoles,
                         Permissions = permissions,
                     };
        // The hash is taken only after the initializer has set title, roles and permissions.
        // Computing it earlier would stamp a version of an empty product.
        result.ModelVersion = result.ToHashString();
        return result;
    }
}

public class ApiProductPermission
{
    public string? Id { get; init; }
    public string? Title { get; init; }
    public bool ClientVisible { get; init; }
    public bool ConstructorVisible { get; init; }
    public string[]? SubPermissionIds { get; init; }
}

public class ApiProductPredefinedUserRole
{
    public string? RoleId { get; init; }
    public string? Title { get; init; }
    public string? Description { get; init; }
    public bool ClientVisible { get; init; }
    public string[]? PermissionIds { get; init; }
}

public class ApiUpdateUserRoleParams
{
    public string? Title { get; set; }
    public string? Description { get; set; }
    public ApiUserRolePermissionParam[] Permissions { get; set; } = null!;
    public TalkApiAuditLogInfo? AuditLogInfo { get; set; }
}

/// <summary>
/// Through ApiUserRoleInfo and ApiUserRoleRef this type also carries role id, title, description,
/// flags and permissions, and adds only a user count.
/// </summary>
public class ApiUserRole : ApiUserRoleInfo
{
    public int? UsersCount { get; init; }
}

public class ApiUserRoleAssignment
{
    public string? UserId { get; init; }
}

public class ApiUserRoleInfo : ApiUserRoleRef
{
    public string? Description { get; init; }
    public bool Editable { get; init; }
    public bool ClientVisible { get; init; }
    public ApiPermissionValue[]? Permissions { get; init; }
}

/// <summary>
/// This matches ApiPermissionValue, but Disabled has a setter here, so a parameter can be changed
/// after it is created.
/// </summary>
public class ApiUserRolePermissionParam : ApiPermissionRef
{
    public bool Disabled { get; set; }
}

public class ApiUserRoleRef
{
    public string? RoleId { get; init; }
    public string? Title { get; init; }
}

public class ApiUserRoleRefs
{
    public string? UserId { get; init; }
    public ApiUserRoleRef[]? RoleRefs { get; init; }
}

public class ApiUserRoles
{
    public string? UserId { get; init; }
    public string[]? RoleIds { get; init; }
}

public class ApiUserRolesPermission
{
    public string? Id { get; init; }
    public string? Title { get; init; }
    public bool ConstructorVisible { get; init; }
    public bool ClientVisible { get; init; }
    public string[]? SubPermissionIds { get; init; }
}

public class ApiUserRolesProductPermissions
{
    public string? ProductId { get; init; }
    public string? ProductTitle { get; init; }
    public ApiUserRolesPermission[]? Permissions { get; init; }
}
