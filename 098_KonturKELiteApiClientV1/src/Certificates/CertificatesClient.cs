/*
 * Looks up encryption certificates for an account using a search filter. GetCertificates rejects a
 * null account key or a null filter. It resolves the get-certificates rel under the stored prefix,
 * binds the account key and appends the filter to the query string. It then returns the proxy's
 * deserialized GET response.
 */
using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Common.POCOs;

namespace Kontur.KELite.Api.Client.V1.Certificates
{
    public class CertificatesClient : ICertificatesClient
    {
        public CertificatesClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public EncryptionCertificatesDto GetCertificates(IAccountKey accountKey, string certificateSearchFilter)
        {
            if (accountKey == null) throw new ArgumentNullException(nameof(accountKey));
            // Only null is rejected; an empty filter passes this check and is still sent.
            if (certificateSearchFilter == null) throw new ArgumentNullException(nameof(certificateSearchFilter));

            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-certificates").ToString())
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            // The filter is added after the template is resolved, so the template itself has no
            // filter variable.
            uri = uri.AddQueryParameter("filter", certificateSearchFilter);

            return apiClientProxy.Get<EncryptionCertificatesDto>(uri);
        }

        /// <summary>
        /// Prefix of the rels path; each method appends its own rel name to it.
        /// </summary>
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;
    }
}
