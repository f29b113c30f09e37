/*
 * Records pairing resource ids with role ids; record equality compares Roles by reference, not
 * element by element.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api.Resources;

public record ApiUserResourcesRoles(IEnumerable<ApiUserResourceRole> Roles);

public record ApiUserResourceRole(string ResourceId, string RoleId);
