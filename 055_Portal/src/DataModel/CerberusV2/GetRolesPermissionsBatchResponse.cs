/*
 * Response to the roles batch request, holding a list of role permission entries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class GetRolesPermissionsBatchResponse
    {
        public List<RolePermissions> Permissions { get; set; }
    }
}
