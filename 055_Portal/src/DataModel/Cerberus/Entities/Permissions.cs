/*
 * Permission set for a service: operation names, group names and per-object permissions, each
 * starting as an empty list. Two obsolete aliases read and write the same backing properties and
 * are left out of JSON, so serialized output carries only the newer names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus.Entities
{
    public class Permissions
    {
        public List<string> ServiceOperations { get; set; } = new List<string>(0);

        public List<string> ServiceOperationsGroups { get; set; } = new List<string>(0);

        public List<ServiceObjectPermissions> ObjectPermissions { get; set; } = new List<ServiceObjectPermissions>(0);

        [JsonIgnore]
        [Obsolete("Используйте ServiceOperations. ServicePermissions проксирует его значение.")]
        public List<string> ServicePermissions
        {
            get => ServiceOperations;
            set => ServiceOperations = value;
        }

        [JsonIgnore]
        [Obsolete("Используйте ServiceOperationsGroups. ServiceJobs проксирует его значение.")]
        public List<string> ServiceJobs
        {
            get => ServiceOperationsGroups;
            set => ServiceOperationsGroups = value;
        }
    }
}
