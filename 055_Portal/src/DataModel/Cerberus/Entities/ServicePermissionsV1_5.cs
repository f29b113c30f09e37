/*
 * Internal service-level permissions: allowed operation names plus JobOperations keyed by job
 * name, with no JSON converters attached.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class ServicePermissionsV1_5
    {
        public List<string> AllowedOperations { get; set; }
        public Dictionary<string, JobOperations> AllowedJobs { get; set; }
    }
}
