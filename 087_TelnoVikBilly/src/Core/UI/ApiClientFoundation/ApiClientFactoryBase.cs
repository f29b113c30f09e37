/*
 * Base for factories that build typed API clients. A subclass supplies the base URL and service
 * name, and the constructor's delegate turns a NetworkCommandFactory plus the shared serializer
 * into the client. Create chooses between a fixed URL and service discovery, then builds the
 * network layer and hands it to that delegate.
 */
using System;

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

using Vostok.ClusterConfig.Client;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    public abstract class ApiClientFactoryBase<TClient> : IApiClientFactory<TClient>
    {
        protected ApiClientFactoryBase(ApiSerializer serializer, Func<NetworkCommandFactory, ApiSerializer, TClient> factory)
        {
            Serializer = serializer;
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
            // GetType resolves the concrete subclass, so the version reported is that of the
            // assembly defining the derived factory; it stays null when that assembly has no
            // version.
            ClientVersion = GetType().Assembly.GetName().Version?.ToString();
        }

        public TClient Create(Guid authToken, ILog? log = null)
        {
            var baseUrl = GetBaseUrl();
            // A base URL mentioning "localhost" or "hostname" is dropped, so
            // CreateNetworkCommandFactory falls back to service discovery, exactly as for an empty
            // URL.
            if (!string.IsNullOrEmpty(baseUrl))
                if (baseUrl.Contains("localhost") ||
                    baseUrl.Contains("hostname"))
                    baseUrl = null;
            return Create(baseUrl, authToken, log);
        }

        protected readonly ApiSerializer Serializer;
        protected readonly string?       ClientVersion;

        private readonly Func<NetworkCommandFactory, ApiSerializer, TClient> factory;

        protected abstract string GetBaseUrl();
        protected abstract string ServiceName { get; }

        protected TClient Create(string? baseUrl, Guid authToken, ILog? log)
        {
            return factory(CreateNetworkCommandFactory(baseUrl, authToken, log), Serializer);
        }

        protected NetworkCommandFactory CreateNetworkCommandFactory(string? baseUrl, Guid authToken, ILog? log)
        {
            // Neither branch passes a user info provider, so the resulting requests fall back to
            // CallContextUserInfoProvider.
            return string.IsNullOrEmpty(baseUrl)
                       ? new NetworkCommandFactory(ServiceName, ClusterConfigClient.Default.Zone, authToken, ClientVersion, log, false)
                       : new NetworkCommandFactory(baseUrl, authToken, ClientVersion, log: log, userInfoProvider: null);
        }
    }
}
