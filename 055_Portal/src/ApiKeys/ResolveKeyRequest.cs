/*
 * Resolves a key given as a Guid in the body, optionally with claim and attribute lists sent as
 * query parameters. The parameterless constructor leaves ApiKey as Guid.Empty. The other
 * constructor sets only the key.
 */
using System;
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class ResolveKeyRequest
    {
        public ResolveKeyRequest()
        {
        }

        public ResolveKeyRequest(Guid apiKey)
        {
            ApiKey = apiKey;
        }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public Guid ApiKey { get; set; }

        /// <summary>
        /// JsonIgnore together with the Query location sends these arrays in the query string under
        /// the singular names claim and attribute, never in the JSON body.
        /// </summary>
        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "claim", isRequired: false)]
        public string[] Claims { get; set; }

        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "attribute", isRequired: false)]
        public string[] Attributes { get; set; }
    }
}
