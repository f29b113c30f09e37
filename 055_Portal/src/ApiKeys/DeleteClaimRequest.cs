/*
 * Names the claim to delete through the claimName path segment. JsonIgnore keeps the name out of
 * the JSON body.
 */
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class DeleteClaimRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Path, uriPattern: "claimName")]
        [JsonIgnore]
        public string Name { get; set; }
    }
}
