/*
 * Describes a new client in one request body. Name and Package are required, and InitiatorId is
 * required through BaseRequest. The Id, claims, initial key settings, attributes, OpenID settings
 * and scopes are all optional.
 */
using System;
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class CreateClientRequest : BaseRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public Guid Id { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public string Name { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public string Package { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string[] Claims { get; set; }

        /// <summary>
        /// Has no RequestParameterProperties attribute, so it carries no location or required flag,
        /// unlike the tagged properties around it.
        /// </summary>
        public bool? IssueApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public CreateKeyRequest ApiKey { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public Common.RequisitesBase Attributes { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public OpenIdSettings OpenIdSettings { get; set; }

        /// <summary>
        /// Also has no RequestParameterProperties attribute, while the separate Scopes array below
        /// is tagged as an optional body field.
        /// </summary>
        public string[] ApiScopes { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string[] Scopes { get; set; }
    }
}
