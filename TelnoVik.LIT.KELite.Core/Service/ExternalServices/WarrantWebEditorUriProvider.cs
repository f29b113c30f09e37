// TelnoVik.LIT.KELite.Core.Service.ExternalServices: the addresses of the outside services the KELite API names: the web
// editor of an organization's warrants.
using System;
using Kontur.Api;
using Kontur.KELite.Api.Client.V1.ExternalServices;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;

namespace TelnoVik.LIT.KELite.Core.Service.ExternalServices
{
    public interface IWarrantWebEditorUriProvider
    {
        /// <summary>The page of the warrant web editor for the organization of the account.</summary>
        Uri GetFor(IAccount account, IInnKppProvider organization);
    }

    public class WarrantWebEditorUriProvider : IWarrantWebEditorUriProvider
    {
        private readonly IKELiteApiClientWithoutAuthenticationProvider clientProvider;

        public WarrantWebEditorUriProvider(IKELiteApiClientWithoutAuthenticationProvider clientProvider)
        {
            this.clientProvider = clientProvider ?? throw new ArgumentNullException(nameof(clientProvider));
        }

        public Uri GetFor(IAccount account, IInnKppProvider organization)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            if (organization == null) throw new ArgumentNullException(nameof(organization));
            // The editor's base address is asked of the API each call, through the unauthenticated
            // client of the account's server, so no certificate sign-in is needed here.
            var editor = clientProvider.GetOrCreate(account.ServerName).V1.ExternalServicesClient.GetUriFor(ExternalServiceName.WarrantWebEditor);
            // The abonent id is written as 32 hex digits without hyphens ("N"); an account that is
            // not a server account gets an empty abonentId rather than none.
            var uri = editor.AddQueryParameter("abonentId", (account as IServerAccount)?.AbonentId.ToString("N") ?? "").AddQueryParameter("inn", organization.Inn);
            // The kpp parameter is added only when the organization has one, so an organization
            // with just an INN yields abonentId and inn only.
            return string.IsNullOrEmpty(organization.Kpp) ? uri : uri.AddQueryParameter("kpp", organization.Kpp);
        }
    }
}
