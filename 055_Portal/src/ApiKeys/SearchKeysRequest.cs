/*
 * Search filters for keys, all optional and all sent as query parameters left out of JSON: several
 * packages, a single name, and several ApiKeyStatus values.
 */
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class SearchKeysRequest
    {
        [Newtonsoft.Json.JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "package", isRequired: false)]
        public string[] Packages { get; set; }
        
        [Newtonsoft.Json.JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "name", isRequired: false)]
        public string Name { get; set; }
        
        [Newtonsoft.Json.JsonIgnore]
        [RequestParameterProperties(RequestVariableLocation.Query, "status", isRequired: false)]
        public ApiKeyStatus[] Statuses { get; set; }
    }
}
