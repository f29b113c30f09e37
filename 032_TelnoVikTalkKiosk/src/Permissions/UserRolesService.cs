/*
 * Strips a user of their roles in a domain with two calls to the user-roles web service client: a
 * read of the roles held, then a single change only when something is held. The audit details
 * given by the caller travel with that change.
 */
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.UserRoles.WebService.Api;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Permissions.Services
{
    /// <summary>
    /// A user's roles as the user-roles web service keeps them: the roles the user holds in the
    /// domain are read, then all of them are removed in one change.
    /// </summary>
    public class UserRolesService : IUserRolesService
    {
        public UserRolesService(IUserRolesWebServiceClient client)
        {
            _client = client;
        }

        public async Task DeleteUserFromRoles(UserDomain domain, string userId, AuditLogInfo auditLogInfo)
        {
            var userRoles = await _client.GetUserRoles(domain.Id, userId);
            // A null RoleRefs counts as no roles, so roleIds is an empty array, never null.
            var roleIds = userRoles.RoleRefs?.Select(x => x.RoleId).ToArray() ?? [];
            // With no roles held, no change request is sent, so the service gets neither a change
            // nor the audit details.
            if (roleIds.Length == 0)
                return;

            // The caller's AuditLogInfo is copied field by field into the web service's own audit
            // type, so a field not listed here does not reach the service.
            await _client.ChangeUserRoles(domain.Id, userId, new ApiChangeUserRolesRequest
            {
                RemovedRoleIds = roleIds,
                AuditLogInfo = new TalkApiAuditLogInfo
                {
                    Timestamp = auditLogInfo.Timestamp,
                    DomainId = auditLogInfo.DomainId,
                    SessionId = auditLogInfo.SessionId,
                    ActorType = auditLogInfo.ActorType,
                    ActorId = auditLogInfo.ActorId,
                    Email = auditLogInfo.Email,
                    ActorIp = auditLogInfo.ActorIp,
                    DeviceId = auditLogInfo.DeviceId,
                },
            });
        }

        private readonly IUserRolesWebServiceClient _client;
    }
}
