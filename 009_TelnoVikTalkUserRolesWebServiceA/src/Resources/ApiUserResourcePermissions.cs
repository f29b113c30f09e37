/*
 * Record holding a permission sequence; record equality compares the sequence reference, not its
 * items.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.UserRoles.WebService.Api.Resources
{
    public record ApiUserResourcePermissions(IEnumerable<ApiResourcePermission> Permissions);
}
