/*
 * Role names held by a principal in one service, with the principal's friendly name.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class PrincipalRoles
    {
        public Principal Principal { get; set; }
        public string FriendlyName { get; set; }
        public string Service { get; set; }
        public IList<string> Roles { get; set; }
    }
}
