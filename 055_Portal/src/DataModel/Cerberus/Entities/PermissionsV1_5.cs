/*
 * Internal permission set using job naming. Service operations, service jobs and per-object
 * permissions each start as an empty list, so a new instance has no null lists.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class PermissionsV1_5
    {
        public List<string> ServicePermissions { get; set; } = new List<string>(0);

        public List<string> ServiceJobs { get; set; } = new List<string>(0);

        public List<ServiceObjectPermissionsV1_5> ObjectPermissions { get; set; } = new List<ServiceObjectPermissionsV1_5>(0);
    }
}
