/*
 * Root of the request classes here, so every subclass inherits a required body InitiatorId Guid.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class BaseRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public Guid InitiatorId { get; set; }
    }
}
