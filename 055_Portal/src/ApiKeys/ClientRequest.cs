/*
 * Adds the client Guid taken from the clientId path segment. JsonIgnore keeps it out of the
 * serialized body.
 */
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.ApiKeys
{
    public class ClientRequest : BaseRequest
    {
        [JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Path, uriPattern: "clientId")]
        public System.Guid Id { get; set; }
    }
}
