/*
 * Revokes the key named by the required ApiKeyIdentity, with an optional RevocationDate and a
 * RevokeImmediately flag. RevokeImmediately is a plain bool, so it is false when unset. The
 * Obsolete string ApiKey remains as an optional field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class RevokeKeyRequest : BaseRequest
    {
        [Obsolete("Use ApiKeyIdentity instead")]
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string ApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public KeyIdentity ApiKeyIdentity { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public DateTime? RevocationDate { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public bool RevokeImmediately { get; set; }
    }
}
