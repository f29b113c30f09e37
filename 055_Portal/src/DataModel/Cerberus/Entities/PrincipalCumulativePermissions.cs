/*
 * Collects a principal, its friendly name, its own TotalPermissions, and TotalPermissions keyed by
 * role name; the role map is read through DictionaryStringObjectConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus.Entities
{
    public class PrincipalCumulativePermissions
    {
        public Principal Principal { get; set; }
        public string PrincipalFriendlyName { get; set; }
        public TotalPermissions PrincipalPermissions { get; set; }

        [JsonConverter(typeof(DictionaryStringObjectConverter<TotalPermissions>))]
        public Dictionary<string, TotalPermissions> RolesPermissions { get; set; }
    }
}
