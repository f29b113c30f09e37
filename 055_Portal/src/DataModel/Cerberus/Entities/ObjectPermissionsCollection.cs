/*
 * Per-object permission data, read from JSON through ObjectPermissionsCollectionConverter. It
 * holds the object name, the allowed operations and a map of allowed operation groups.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus.Entities
{
    [JsonConverter(typeof(ObjectPermissionsCollectionConverter))]
    public class ObjectPermissionsCollection
    {
        public string ObjectName { get; set; }
        public List<string> AllowedOperations { get; set; }

        /// <summary>
        /// JSON member mapping skips this property, so any value must be set by code rather than
        /// taken from the payload.
        /// </summary>
        [Obsolete("Для получения разрешённых групп операций используйте AllowedOperationsGroups")]
        [JsonIgnore]
        public Dictionary<string, JobOperations> AllowedJobs { get; set; }

        [JsonConverter(typeof(DictionaryStringObjectConverter<OperationsGroupOperations>))]
        public Dictionary<string, OperationsGroupOperations> AllowedOperationsGroups { get; set; }
    }
}
