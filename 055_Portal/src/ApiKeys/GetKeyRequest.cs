/*
 * Looks up a key by ApiKeyIdentity, which is required. The plain ApiKey string is optional and
 * marked Obsolete, so code that uses it gets a compiler warning.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class GetKeyRequest
    {
        [Obsolete("Use ApiKeyIdentity instead")]
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string ApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public KeyIdentity ApiKeyIdentity { get; set; }
    }
}
