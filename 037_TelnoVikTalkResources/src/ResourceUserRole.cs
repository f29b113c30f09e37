/*
 * Records tying a user key to a role id, one also scoped by domain.
 */
namespace TelnoVik.Talk.Resources;

public record ResourceUserRole(string DomainId, string UserKey, string RoleId);

public record TalkResourceUserRole(string UserKey, string RoleId);
