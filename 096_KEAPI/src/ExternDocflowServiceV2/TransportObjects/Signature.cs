/*
 * Signature attached to a document: id, signer type, and content as a link or inline data, each
 * omitted from JSON when null.
 */
using System;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects;
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class Signature : IHasContent
    {
        public Guid Id { get; set; }
        public ExternSignerEnum SignerType { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Link ContentLink { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ContentData { get; set; }
    }
}
