/*
 * Response that holds a list of cumulative permission entries for principals.
 */
using System.Collections.Generic;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class GetCumulativePermissionsResponse
    {
        public List<PrincipalCumulativePermissions> CumulativePermissions { get; set; }
    }
}
