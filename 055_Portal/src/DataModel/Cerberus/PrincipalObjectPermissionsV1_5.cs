/*
 * Internal older counterpart that uses the older permitted-object shape.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    internal class PrincipalObjectPermissionsV1_5
    {
        public PrincipalInfo Principal { get; set; }

        public List<PermittedObjectV1_5> PermittedObjects { get; set; }
    }
}
