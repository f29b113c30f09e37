/*
 * Extends ClientRequest, so it inherits the clientId path Guid and the required InitiatorId, and
 * adds only an optional body RevocationDate.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class ArchiveClientRequest : ClientRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public DateTime? RevocationDate { get; set; }
    }
}
