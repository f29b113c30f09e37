/*
 * Internal per-object permissions with the object name, allowed operations and allowed jobs as
 * plain lists.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    internal class ServiceObjectPermissionsV1_5
    {
        public string ObjectName { get; set; }
        public List<string> AllowedOperations { get; set; }
        public List<string> AllowedJobs { get; set; }
    }
}
