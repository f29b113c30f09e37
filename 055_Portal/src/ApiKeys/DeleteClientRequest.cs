/*
 * Identifies the client to delete by the clientId path segment, which is excluded from JSON.
 * InitiatorId comes from BaseRequest.
 */
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class DeleteClientRequest : BaseRequest
    {
        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Path, uriPattern: "clientId")]
        public System.Guid Id { get; set; }
    }
}
