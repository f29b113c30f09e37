/*
 * Names the client to fetch by its Guid in the clientId path segment. JsonIgnore keeps it out of
 * JSON.
 */
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class GetClientRequest
    {
        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Path, uriPattern: "clientId")]
        public System.Guid Id { get; set; }
    }
}
