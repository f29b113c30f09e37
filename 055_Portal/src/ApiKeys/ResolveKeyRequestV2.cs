/*
 * Same shape as ResolveKeyRequest, except the key travels as a string instead of a Guid, so the
 * parameterless constructor leaves ApiKey null. The claim and attribute lists stay query
 * parameters excluded from JSON.
 */
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class ResolveKeyRequestV2
    {
        public ResolveKeyRequestV2()
        {
        }

        public ResolveKeyRequestV2(string apiKey)
        {
            ApiKey = apiKey;
        }

        /// <summary>
        /// The key is a required body field here. Because it is a string, it is not limited to Guid
        /// format.
        /// </summary>
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public string ApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Query, "claim", isRequired: false)]
        [JsonIgnore]
        public string[] Claims { get; set; }

        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "attribute", isRequired: false)]
        public string[] Attributes { get; set; }
    }
}
