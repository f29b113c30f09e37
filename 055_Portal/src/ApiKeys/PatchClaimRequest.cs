/*
 * Changes a claim's Description. The claim is picked by the claimName path segment, which stays
 * out of the JSON body, and InitiatorId comes from BaseRequest.
 */
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class PatchClaimRequest : BaseRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Path, uriPattern: "claimName")]
        [JsonIgnore]
        public string Name { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string Description { get; set; }
    }
}
