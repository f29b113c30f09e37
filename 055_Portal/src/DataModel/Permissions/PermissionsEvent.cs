/*
 * Event carrying a batch of permission entries and details of who edited them; the three edit
 * fields are written to JSON as explicit nulls instead of being omitted.
 */
using System;
using Newtonsoft.Json;
using Portal.Common;

namespace Portal.DataModel.Permissions
{
    public class PermissionsEvent : EventBase
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string EditedByService { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public long? EditedAt { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public Guid? EditedByUser { get; set; }

        public ServiceInfo[] Items { get; set; }
    }
}
