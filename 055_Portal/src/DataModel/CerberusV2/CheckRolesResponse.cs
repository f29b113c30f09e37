/*
 * A role check returns role names on success, or the shared access-check error with violations on
 * failure.
 */
using System.Collections.Generic;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    internal class CheckRolesErrorResponse : CheckAccessErrorResponse
    {
    }

    public class CheckRolesResponse
    {
        public List<string> Roles { get; set; }
    }
}
