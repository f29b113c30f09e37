/*
 * Lists what is allowed on one named object: plain operation names, and operations groups keyed by
 * name. The whole object's JSON goes through PermittedObjectConverter. The obsolete AllowedJobs
 * dictionary is JsonIgnore'd, and the groups dictionary uses DictionaryStringObjectConverter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Entities;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus
{
    [JsonConverter(typeof(PermittedObjectConverter))]
    public class PermittedObject
    {
        public string ObjectName { get; set; }

        public List<string> AllowedOperations { get; set; }

        [JsonIgnore]
        [Obsolete("Используйте AllowedOperationsGroups. Наполнение этих коллекцй совпадает")]
        public Dictionary<string, JobOperations> AllowedJobs { get; set; }

        [JsonConverter(typeof(DictionaryStringObjectConverter<OperationsGroupOperations>))]
        public Dictionary<string, OperationsGroupOperations> AllowedOperationsGroups { get; set; }
    }
}
