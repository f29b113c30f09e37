/*
 * Content given as a link and/or inline data, serialized as content-link and content-data. Null
 * members are left out of the JSON.
 */
using KE.API.Tools.Http.Json;
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public interface IHasContent
    {
        [JsonProperty("content-link", NullValueHandling = NullValueHandling.Ignore)]
        Link ContentLink { get; set; }

        [JsonProperty("content-data", NullValueHandling = NullValueHandling.Ignore)]
        string ContentData { get; set; }
    }
}
