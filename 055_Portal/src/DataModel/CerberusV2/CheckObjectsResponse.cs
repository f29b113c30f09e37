/*
 * Shapes the results of an object access check. Success gives per-object operations and
 * per-principal cumulative permissions. Failure gives an error with violations and a URL field.
 * The objects error type adds nothing to the shared base.
 */
using System.Collections.Generic;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    internal class CheckAccessErrorResponse : Portal.Common.ErrorResponse
    {
        public string ErrorFixUrl { get; set; }

        public List<IViolation> Violations { get; set; }
    }

    internal class CheckObjectsErrorResponse : CheckAccessErrorResponse
    {
    }

    public class CheckObjectsResponse
    {
        public List<ObjectOperations> Objects { get; set; }

        public List<PrincipalCumulativePermissions> PermissionsDetails { get; set; }
    }
}
