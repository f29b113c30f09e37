/*
 * Pairs an Assignment with the DetailedPermission list of its role; both properties are plain
 * settable data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class AssignmentWithPermissions
    {
        public Assignment Assignment { get; set; }
        
        public List<DetailedPermission> RolePermissions { get; set; }
    }
}
