/*
 * Filters claims by a list of names sent under the name query key. The list is left out of JSON.
 */
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class SearchClaimsRequest
    {
        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "name", isRequired: false)]
        public string[] Names { get; set; }
    }
}
