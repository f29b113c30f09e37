/*
 * Pairs one principal with the objects it is permitted on.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class PrincipalObjectPermissions
    {
        public PrincipalInfo Principal { get; set; }

        public List<PermittedObject> PermittedObjects { get; set; }
    }
}
