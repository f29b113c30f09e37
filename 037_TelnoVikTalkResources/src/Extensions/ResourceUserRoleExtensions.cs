/*
 * Converts role entries into resource user roles, stamping each with the given domain id and
 * copying the user key and role id.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceUserRoleExtensions
    {
        public static List<ResourceUserRole> ToUserRoles(this List<TalkResourceUserRole> userRoles, string domainId)
            => userRoles.Select(ur => new ResourceUserRole(domainId, ur.UserKey, ur.RoleId)).ToList();
    }
}
