/*
 * Internal per-object permission holder with the object name, allowed operations, and allowed jobs
 * keyed by name.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class ObjectPermissionsCollectionV1_5
    {
        public string ObjectName { get; set; }
        public List<string> AllowedOperations { get; set; }

        public Dictionary<string, JobOperations> AllowedJobs { get; set; }
    }
}
