/*
 * Holds constant route templates for the user-roles web API; names in braces are placeholders for
 * route values.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api
{
    public static class UserRolesWebServiceApiPaths
    {
        public const string Permissions = "v1/permissions";

        public const string Roles = "v1/domains/{domainId}/roles";
        public const string Role = "v1/domains/{domainId}/roles/{roleId}";
        /// <summary>
        /// Same shape as Role, but with the literal segment default where {roleId} would sit.
        /// </summary>
        public const string RoleDefault = "v1/domains/{domainId}/roles/default";
        public const string RoleUsers = "v1/domains/{domainId}/roles/{roleId}/members";

        public const string User = "v1/domains/{domainId}/users/{userId}";
        public const string UserRoles = "v1/domains/{domainId}/users/{userId}/roles";

        /// <summary>
        /// Drops {userId} from UserRoles, so it covers one domain's users; AllUsersRoles below also
        /// drops {domainId}.
        /// </summary>
        public const string UsersRoles = "v1/domains/{domainId}/users/roles";
        public const string AllUsersRoles = "v1/users/roles";
        public const string AllUsersRolesModified = "v1/users/roles/modified";

        /// <summary>
        /// The only template keyed by product rather than by domain.
        /// </summary>
        public const string Product = "v1/products/{productId}";
        
        public const string MigrateUserRoleAssignments = "v1/domains/{domainId}/users/migrate";

        /// <summary>
        /// These resource templates start with a slash, unlike the ones above; ResourceTypeRoles
        /// alone carries no {domainId}.
        /// </summary>
        public const string ResourceTypeRoles = "/v1/resources/{resourceType}/roles";
        public const string ResourceUsers = "/v1/domains/{domainId}/resources/{resourceType}/{resourceId}/users";
        public const string ResourceUserPermissions = "/v1/domains/{domainId}/resources/{resourceType}/{resourceId}/users/{userId}/permissions";
        public const string ResourceLinkAccess = "/v1/domains/{domainId}/resources/{resourceType}/{resourceId}/link";
        public const string ResourceAccess = "/v1/domains/{domainId}/resources/{resourceType}/{resourceId}";
    }
}
