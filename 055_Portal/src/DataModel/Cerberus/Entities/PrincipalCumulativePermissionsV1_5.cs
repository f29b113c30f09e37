/*
 * Internal counterpart of PrincipalCumulativePermissions. It carries TotalPermissionsV1_5 values,
 * with job-named service data, both for the principal's own permissions and for the per-role map.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class PrincipalCumulativePermissionsV1_5
    {
        public Principal Principal { get; set; }
        public string PrincipalFriendlyName { get; set; }
        public TotalPermissionsV1_5 PrincipalPermissions { get; set; }

        [JsonConverter(typeof(DictionaryStringObjectConverter<TotalPermissionsV1_5>))]
        public Dictionary<string, TotalPermissionsV1_5> RolesPermissions { get; set; }
    }
}
