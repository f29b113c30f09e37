/*
 * Fetches the access rights that one account holds in one organization, using a single GET
 * request. The constructor stores three things: a rels path prefix, a proxy that performs the HTTP
 * call, and a getter that turns a rels path into a URI template. GetAccessRights appends its own
 * rel name to the prefix and binds the account key and organization id into the template. It then
 * adds gfv as a query parameter and returns the DTO that the proxy deserializes.
 */
using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.AccessRights.POCOs;
using KELite.Common.Tools.Extensions;

namespace Kontur.KELite.Api.Client.V1.AccessRights
{
    public class AccessRightsClient : IAccessRightsClient
    {
        public AccessRightsClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public AccessRightsDTO GetAccessRights(IAccountKey accountKey, Guid organizationId, string gfv)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));
            if (gfv == null)
                throw new ArgumentNullException(nameof(gfv));

            // The template is requested from the getter on every call, so the route comes from the
            // service description and is not fixed in this class.
            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-access-rights").ToString())
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .Bind("organizationId", organizationId.ToNString())
                .ResolveUri();

            // gfv is added after the template is resolved, as a query string parameter and not as
            // a template variable.
            uri = uri.AddQueryParameter("gfv", gfv);

            return apiClientProxy.Get<AccessRightsDTO>(uri);
        }

        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;
    }
}
