/*
 * Fetches the opportunities of one account. It resolves the "<prefix>/get-collection" template
 * from the service description, binds the account key's string form to "accountKey", and reads the
 * reply with a GET into OpportunitiesDTO.
 */
using System;

using JetBrains.Annotations;

using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Opportunities.POCOs;

using Resta.UriTemplates;

namespace Kontur.KELite.Api.Client.V1.Opportunities
{
    public class OpportunitiesClient : IOpportunitiesClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        public OpportunitiesClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public OpportunitiesDTO GetOpportunities(IAccountKey accountKey)
        {
            // A null key would otherwise fail inside the ToString call used for binding, so it is
            // rejected up front with a named exception.
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            // The account key is bound by its ToString result, so the key type's ToString decides
            // what goes into the URI.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-collection").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            return apiClientProxy.Get<OpportunitiesDTO>(uri);
        }
    }
}
