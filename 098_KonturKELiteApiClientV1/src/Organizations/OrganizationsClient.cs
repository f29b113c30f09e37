/*
 * Reads, lists, creates and changes organizations of an account. Each method checks its reference
 * arguments, looks up a URI template in the service description by a rel under the controller
 * prefix, and binds the account key's string form to "accountKey". Where an organization id is
 * needed, it is bound through the ToNString extension. The request then goes out through the proxy
 * as a GET, POST or PATCH. Nothing is cached between calls, so every call repeats the
 * service-description lookup.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using KELite.Common.Tools.Extensions;

using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
using Resta.UriTemplates;

namespace Kontur.KELite.Api.Client.V1.Organizations
{
    public class OrganizationsClient : IOrganizationsClient
    {
        private readonly       string                         controllerRelsPath;
        private readonly       IApiClientProxy                apiClientProxy;
        private readonly       IServiceDescriptionUriGetter   serviceDescriptionUriGetter;

        public OrganizationsClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <summary>
        /// Only the account key is null-checked. A Guid can't be null, so Guid.Empty is passed
        /// through and bound like any other id.
        /// </summary>
        public OrganizationDto GetOrganization(IAccountKey accountKey, Guid organizationId)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-organization").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .Bind("organizationId", organizationId.ToNString())
                .ResolveUri();

            return apiClientProxy.Get<OrganizationDto>(uri);
        }

        /// <summary>
        /// Lists organizations, optionally filtered by INN and KPP. The filters are added as query
        /// parameters after the template is resolved, not bound as template variables.
        /// </summary>
        public IEnumerable<OrganizationDto> GetOrganizations(IAccountKey accountKey, string inn = null, string kpp = null)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-organizations-collection").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            // A null, empty or whitespace-only value is treated as absent. For example, inn "123"
            // with kpp " " adds only "inn=123".
            if (!string.IsNullOrWhiteSpace(inn))
                uri = uri.AddQueryParameter("inn", inn);

            // Checked independently of inn, so either filter may be sent alone, both may be sent,
            // or neither.
            if (!string.IsNullOrWhiteSpace(kpp))
                uri = uri.AddQueryParameter("kpp", kpp);

            return apiClientProxy.Get<IEnumerable<OrganizationDto>>(uri);
        }

        /// <summary>
        /// Sends the given organization as the POST body and returns the DTO the server sends back,
        /// not the object passed in.
        /// </summary>
        public OrganizationDto CreateSubOrganization(IAccountKey accountKey, OrganizationDto organization)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            if (organization == null)
                throw new ArgumentNullException(nameof(organization));

            // Only the account key is bound. The new organization's data travels in the body.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/post-organization").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            return apiClientProxy.Post<OrganizationDto, OrganizationDto>(uri, organization);
        }

        /// <summary>
        /// Sends a PATCH with the organization as the body and returns nothing. Any failure can
        /// reach the caller only through what the proxy does.
        /// </summary>
        public void ChangeOrganization(IAccountKey accountKey, Guid organizationId, OrganizationDto organization)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            if (organization == null)
                throw new ArgumentNullException(nameof(organization));

            // Uses the same "accountKey" and "organizationId" variables as GetOrganization but a
            // different rel, "patch-organization".
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/patch-organization").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .Bind("organizationId", organizationId.ToNString())
                .ResolveUri();

            apiClientProxy.Patch<OrganizationDto>(uri, organization);
        }
    }
}
