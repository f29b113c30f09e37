/*
 * Document in a docflow: metadata, content as a link, a decrypted-content link or inline data,
 * optional signatures and a description. Every optional member is marked to be left out of JSON
 * when null.
 */
using System;
using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.DocumentDescriptions;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects;
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class Document : IHasContent
    {
        public Guid Id { get; set; }

        public string Type { get; set; }

        public string Filename { get; set; }

        public string ContentType { get; set; }

        public ExternCompressionEnum CompressionType { get; set; }

        public bool Encrypted { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Link ContentLink { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Link DecryptedContentLink { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ContentData { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Signature> Signatures { get; set; }

        /// <summary>
        /// Typed as the empty base class; on serialization Json.NET writes the runtime subclass's
        /// properties, such as PfrReportDocumentDescription.Gfv.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DocumentDescription Description { get; set; }
    }
}
