// TelnoVik.LIT.KELite.Core.Service.KELiteApi: the KELite API's clients of a server: its root (an account's server name,
// an address or a host; none is the settings' Services/KELiteApiUrl) and the hypermedia links found from it, JSON in and
// out, the settings' timeout.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Authentication;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Services;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteApi
{
    /// <summary>
    /// Turns a server name into the API root that both client providers below key on and build
    /// their clients with.
    /// </summary>
    public static class ServerUri
    {
        /// <summary>The root of the server's KELite API: the server name when it is an address, else https on that host.</summary>
        public static Uri For(string serverName, ServicesSettings services)
        {
            // A blank or whitespace-only name falls back to the settings' KELiteApiUrl (none when
            // the services section is null). A given name is trimmed first, so " host " and "host"
            // give the same root.
            var name = string.IsNullOrWhiteSpace(serverName) ? services?.KELiteApiUrl : serverName.Trim();
            // Throws when both the name and the setting are blank.
            if (string.IsNullOrWhiteSpace(name))
                throw new InvalidOperationException("Не задан адрес сервиса отчётности (Services/KELiteApiUrl в настройках ядра)");
            if (Uri.TryCreate(name, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return uri;
            return new Uri(Uri.UriSchemeHttps + "://" + name + "/");
        }
    }

    public class KELiteApiClientWithoutAuthenticationProvider : IKELiteApiClientWithoutAuthenticationProvider
    {
        private readonly IKELiteCoreSettingsProvider settingsProvider;
        /// <summary>
        /// Holds one client per root URI for the provider's lifetime. GetOrAdd hands concurrent
        /// callers for the same root the one stored client.
        /// </summary>
        private readonly ConcurrentDictionary<Uri, IKELiteApiClient> clients = new ConcurrentDictionary<Uri, IKELiteApiClient>();

        public KELiteApiClientWithoutAuthenticationProvider(IKELiteCoreSettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public IKELiteApiClient GetOrCreate(string serverName)
        {
            var settings = settingsProvider.Settings;
            // The timeout is read only when a root's client is first made, so a later change of
            // the setting does not reach clients already kept. Null headers mean these clients
            // send no session header.
            return clients.GetOrAdd(ServerUri.For(serverName, settings.Services), root => KELiteApiClients.Create(root, null, settings.Advanced.Timeout));
        }
    }

    public class KELiteApiClientFactory : IKELiteApiClientFactory
    {
        private readonly IAuthenticatorFactory authenticatorFactory;
        private readonly IKELiteCoreSettingsProvider settingsProvider;

        public KELiteApiClientFactory(IAuthenticatorFactory authenticatorFactory, IKELiteCoreSettingsProvider settingsProvider)
        {
            this.authenticatorFactory = authenticatorFactory ?? throw new ArgumentNullException(nameof(authenticatorFactory));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public IKELiteApiClient CreateFor(IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            // Signs in with the account's own server name and certificate.
            return CreateFor(account.ServerName, account.Certificate);
        }

        /// <summary>Signs in first: the session id goes with every request of the client.</summary>
        public IKELiteApiClient CreateFor(string serverName, Certificate certificate)
        {
            // Unlike the provider above, this signs in and builds a new client on every call;
            // nothing is cached.
            var settings = settingsProvider.Settings;
            // The authenticator's headers become a dictionary by name; ToDictionary throws if two
            // headers share a name.
            var headers = authenticatorFactory.CreateFor(serverName, certificate).Authenticate(false).ToDictionary(header => header.Name, header => header.Value);
            return KELiteApiClients.Create(ServerUri.For(serverName, settings.Services), headers, settings.Advanced.Timeout);
        }
    }

    internal static class KELiteApiClients
    {
        public static IKELiteApiClient Create(Uri root, IDictionary<string, string> headers, int timeout)
        {
            // A single proxy carries the headers and timeout for both the API calls and the lookup
            // of service descriptions.
            var proxy = new ApiClientProxy(headers, timeout);
            // The service description URIs are found from the root and wrapped in the cached
            // getter, so each client looks them up through that cache.
            return new KELiteApiClient(proxy, new CachedServiceDescriptionUriGetter(new ServiceDescriptionUriGetter(root, new ServiceDescriptionClient(proxy))));
        }
    }
}
