/*
 * Reports how many permissions and assignments a principal has, without the entries themselves.
 */
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class PrincipalWithRightsCount
    {
        public PrincipalInfo Principal { get; set; }

        public int PermissionsCount { get; set; }

        public int AssignmentsCount { get; set; }
    }
}
