/*
 * Combines service-level permissions with a list of per-object permission collections.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    public class TotalPermissions
    {
        public ServicePermissions ServicePermissions { get; set; }
        public List<ObjectPermissionsCollection> ObjectsPermissions { get; set; }
    }
}
