/*
 * Internal combination of ServicePermissionsV1_5 with a list of ObjectPermissionsCollectionV1_5
 * entries, all using job naming.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class TotalPermissionsV1_5
    {
        public ServicePermissionsV1_5 ServicePermissions { get; set; }
        public List<ObjectPermissionsCollectionV1_5> ObjectsPermissions { get; set; }
    }
}
