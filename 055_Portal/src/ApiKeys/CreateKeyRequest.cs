/*
 * Optional settings for a key created along with a client: a supplied key string, its storage
 * format and a revocation date. All three are tagged as optional body fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class CreateKeyRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string ApiKey { get; set; }
  
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public ApiKeyStorageFormat StorageFormat { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public DateTime? RevocationDate { get; set; }
    }
}
