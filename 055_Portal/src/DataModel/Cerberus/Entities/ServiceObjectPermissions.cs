/*
 * Permissions on one named object: its allowed operations and allowed operation groups.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus.Entities
{
    public class ServiceObjectPermissions
    {
        public string ObjectName { get; set; }
        public List<string> AllowedOperations { get; set; }

        /// <summary>
        /// Obsolete alias that shares AllowedOperationsGroups' storage and is ignored in JSON; the
        /// false flag makes any use a compiler warning, not an error.
        /// </summary>
        [Obsolete("Используйте AllowedOperationsGroups. AllowedJobs проксирует его значение.", false)]
        [JsonIgnore]
        public List<string> AllowedJobs { get => AllowedOperationsGroups; set => AllowedOperationsGroups = value; }
        public List<string> AllowedOperationsGroups { get; set; }
    }
}
