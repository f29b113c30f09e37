/*
 * Asks for a new key for the client named by the required ClientId. The caller may also supply a
 * key string and a storage format. The request carries two separate optional dates,
 * LastKeyRevocationDate and RevocationDate, and InitiatorId comes from BaseRequest.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class IssueKeyRequest : BaseRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string ApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public ApiKeyStorageFormat StorageFormat { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public Guid ClientId { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public DateTime? LastKeyRevocationDate { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public DateTime? RevocationDate { get; set; }
    }
}
