/*
 * Builds typed API clients: a subclass supplies a base URL and a service name, and Create turns
 * them into a NetworkCommandFactory. The supplied delegate then wraps that factory, together with
 * the serializer, into the client. A usable base URL means direct calls to that address. An empty
 * one, or one containing localhost or hostname, switches to locating the service by name in the
 * default ClusterConfig zone. UserInfoProvider reads a caller identity from the flowing Vostok
 * context.
 */
using System;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.ClusterConfig.Client;
using Vostok.Context;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    public abstract class ApiClientFactoryBase<TClient> : IApiClientFactory<TClient>
    {
        protected abstract string GetBaseUrl();
        protected readonly IBodySerializer Serializer;
        protected readonly string ClientVersion;

        private readonly Func<NetworkCommandFactory, IBodySerializer, TClient> factory;

        protected ApiClientFactoryBase(
            IBodySerializer serializer,
            Func<NetworkCommandFactory, IBodySerializer, TClient> factory
        )
        {
            Serializer = serializer;
            // Taken from the assembly of the runtime subclass, not this base class; it is null
            // when that assembly has no version.
            ClientVersion = GetType().Assembly.GetName().Version?.ToString();
            // Only the delegate is checked here; a null serializer is passed on to every client
            // unchanged.
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public TClient Create(Guid authToken, ILog log = null)
        {
            var baseUrl = GetBaseUrl();
            if (!string.IsNullOrEmpty(baseUrl))
            {
                // A base URL pointing at localhost is discarded, so it falls through to the
                // service-name lookup below instead of being called directly.
                if (baseUrl.Contains("localhost") || baseUrl.Contains("hostname"))
                    baseUrl = null;
            }

            return Create(baseUrl, authToken, log);
        }

        /// <summary>
        /// Lets subclasses pass their own address and skip the localhost and hostname filtering
        /// done by the public Create.
        /// </summary>
        protected TClient Create(string baseUrl, Guid authToken, ILog log)
        {
            return factory(CreateNetworkCommandFactory(baseUrl, authToken, log), Serializer);
        }

        protected NetworkCommandFactory CreateNetworkCommandFactory(string baseUrl, Guid authToken, ILog log)
        {
            if (!string.IsNullOrEmpty(baseUrl))
            {
                return new NetworkCommandFactory(
                    baseUrl,
                    authToken,
                    ClientVersion,
                    log,
                    false,
                    (IUserInfoProvider) null
                );
            }

            // Reached for a null or empty base URL; the service is located by ServiceName in the
            // zone of the default ClusterConfig client.
            return new NetworkCommandFactory(
                ServiceName,
                ClusterConfigClient.Default.Zone,
                authToken,
                ClientVersion,
                log,
                false,
                (IUserInfoProvider) null
            );
        }

        protected abstract string ServiceName { get; }
    }

    internal class UserInfoProvider : IUserInfoProvider
    {
        public string Get()
        {
            var userContext = FlowingContext.Properties.Get("userCallContextData", (string) null);

            // Returns the text before the first semicolon, so "u1;x" gives "u1". A value with no
            // semicolon is returned whole, and a missing property yields an empty string.
            return userContext?.Split(new[] {";"}, StringSplitOptions.None)[0] ?? string.Empty;
        }
    }
}
