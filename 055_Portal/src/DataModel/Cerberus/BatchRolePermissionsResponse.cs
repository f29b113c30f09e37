/*
 * Wraps a batch of per-role permissions; its internal V1_5 twin holds GivenRolePermissionsV1_5
 * items.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class BatchRolePermissionsResponse
    {
        public List<GivenRolePermissions> RolePermissions { get; set;}
    }

    internal class BatchRolePermissionsResponseV1_5
    {
        public List<GivenRolePermissionsV1_5> RolePermissions { get; set;}
    }
}
