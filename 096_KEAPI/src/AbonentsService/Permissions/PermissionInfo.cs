/*
 * JSON models for permissions: each permission has a name, and the collection lists them under
 * items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace KE.API.AbonentsService.Permissions
{
    public class PermissionInfo
    {
        [JsonProperty(PropertyName = "permission-name")]
        public string PermissionName { get; set; }
    }

    class PermissionInfoCollection
    {
        [JsonProperty(PropertyName = "items")]
        public List<PermissionInfo> Items { get; set; }
    }
}
