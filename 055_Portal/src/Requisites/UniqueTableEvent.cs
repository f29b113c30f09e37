/*
 * An event naming one entity by a string id, which JSON must include.
 */
using Newtonsoft.Json;
using Portal.Common;

namespace Portal.Requisites
{
    public class UniqueTableEvent : EventBase
    {
        [JsonProperty(Required = Required.Always)]
        public string EntityId { get; set; }
    }
}
