/*
 * Names the claim to fetch through the claimName path segment. JsonIgnore keeps the name out of
 * JSON.
 */
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class GetClaimRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Path, uriPattern: "claimName")]
        [JsonIgnore]
        public string Name { get; set; }
    }
}
