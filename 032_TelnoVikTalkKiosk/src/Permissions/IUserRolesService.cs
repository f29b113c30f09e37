/*
 * Removes a user from roles in a domain, with audit log info passed along.
 */
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Permissions.Services
{
    public interface IUserRolesService
    {
        Task DeleteUserFromRoles(UserDomain domain, string userId, AuditLogInfo auditLogInfo);
    }
}
