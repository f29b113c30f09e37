/*
 * Updates an existing key found through the required ApiKeyIdentity. It can optionally set a
 * revocation date and a storage format. The plain ApiKey string remains beside it as an optional
 * Obsolete field, and InitiatorId comes from BaseRequest.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class PatchKeyRequest : BaseRequest
    {
        [Obsolete("Use ApiKeyIdentity instead")]
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string ApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public KeyIdentity ApiKeyIdentity { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public DateTime? RevocationDate { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public ApiKeyStorageFormat StorageFormat { get; set; }
    }
}
