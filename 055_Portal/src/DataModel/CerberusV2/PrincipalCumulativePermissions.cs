/*
 * Gathers for one principal in a service its direct detailed permissions and each assignment with
 * its role permissions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class PrincipalCumulativePermissions
    {
        public string Service { get; set; }

        public PrincipalInfo Principal { get; set; }

        public List<DetailedPermission> Permissions { get; set; }

        public List<AssignmentWithPermissions> Assignments { get; set; }
    }
}
