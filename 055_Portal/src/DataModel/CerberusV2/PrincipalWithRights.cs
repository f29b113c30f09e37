/*
 * Lists a principal's permissions and assignments, with permissions naming groups rather than
 * expanding them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class PrincipalWithRights
    {
        public PrincipalInfo Principal { get; set; }

        public List<Permission> Permissions { get; set; }

        public List<Assignment> Assignments { get; set; }
    }
}
