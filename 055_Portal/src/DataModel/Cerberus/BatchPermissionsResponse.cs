/*
 * Wraps a batch of per-principal permissions; the internal V1_5 variant has the same shape but
 * holds GivenPrincipalPermissionsV1_5 items.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class BatchPermissionsResponse
    {
        public List<GivenPrincipalPermissions> PrincipalPermissions { get; set;}
    }

    internal class BatchPermissionsResponseV1_5
    {
        public List<GivenPrincipalPermissionsV1_5> PrincipalPermissions { get; set;}
    }
}
