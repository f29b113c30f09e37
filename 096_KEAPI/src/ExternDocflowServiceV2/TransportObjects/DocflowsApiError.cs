/*
 * Error payload of the docflows API, read from raw bytes by TryGetError with the API v2 JSON
 * settings.
 */
using System.Collections.Generic;
using KE.API.TransportObjects;
using TelnoVik.LIT.KELite.Tools.Json;
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class DocflowsApiError : IExternError
    {
        public string Id { get; set; }
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public string TrackId { get; set; }

        /// <summary>
        /// SessionId just mirrors TrackId and is ignored by JSON, so it is never written as its own
        /// field.
        /// </summary>
        [JsonIgnore]
        public string SessionId => TrackId;

        /// <summary>
        /// A new empty dictionary is built on each read, so anything added to it is lost.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> AdditionalProperties => new Dictionary<string, string>();

        public static DocflowsApiError TryGetError(byte[] content)
        {
            var jsonSerializerWrapper = new JsonSerializerWrapper(ApiV2JsonSerializerSettingsProvider.Settings);
            return jsonSerializerWrapper.DeserializeSafely<DocflowsApiError>(content);
        }
    }
}
