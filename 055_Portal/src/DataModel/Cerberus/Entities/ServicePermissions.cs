/*
 * Service-level permissions read from JSON by ServicePermissionsConverter. The converter populates
 * the other members first and then fills AllowedJobs from AllowedOperationsGroups; JSON member
 * mapping ignores AllowedJobs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus.Entities
{
    [JsonConverter(typeof(ServicePermissionsConverter))]
    public class ServicePermissions
    {
        public List<string> AllowedOperations { get; set; }

        [JsonIgnore]
        [Obsolete("Используйте AllowedOperationsGroups. Jobs были переименованы в OperationsGroup")]
        public Dictionary<string, JobOperations> AllowedJobs { get; set; }

        [JsonConverter(typeof(DictionaryStringObjectConverter<OperationsGroupOperations>))]
        public Dictionary<string, OperationsGroupOperations> AllowedOperationsGroups { get; set; }
    }
}
