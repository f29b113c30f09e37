/*
 * Reads accounts from the service, either the whole collection or a single account by its key.
 * Both methods append a rel name to the stored prefix and ask the service description getter for
 * the matching URI. They then pass that URI to the proxy for a typed GET.
 */
using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Accounts.POCOs;

namespace Kontur.KELite.Api.Client.V1.Accounts
{
    public class AccountsClient : IAccountsClient
    {
        public AccountsClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public AccountsDto GetAccounts()
        {
            // The collection URI has no template variables, so it is used as returned and not
            // passed through a UriTemplate.
            var uri = new Uri(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-collection").ToString());
            return apiClientProxy.Get<AccountsDto>(uri);
        }

        public AccountDto GetAccount(IAccountKey accountKey)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            // The key is bound in its ToString form, the same form the other clients bind under
            // accountKey.
            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-account").ToString())
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            return apiClientProxy.Get<AccountDto>(uri);
        }

        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;
    }
}
