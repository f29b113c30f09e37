/*
 * Read-only list of links serialized as links; a null list is left out.
 */
using System.Collections.Generic;
using KE.API.Tools.Http.Json;
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public interface IHasLinks
    {
        [JsonProperty("links", NullValueHandling = NullValueHandling.Ignore)]
        List<Link> Links { get; }
    }
}
