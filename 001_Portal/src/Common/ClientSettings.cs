/*
 * Holds the settings that every service client shares: the authentication provider, the log,
 * optional underlying-client settings, a request timeout and optional API key cache settings.
 */
using System;
using Portal.ApiKeys;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    public class ClientSettings
    {
        public ClientSettings(IAuthenticationProvider authProvider, ILog log, TimeSpan? defaultTimeout = null)
            : this(authProvider, log, null, defaultTimeout)
        { }

        public ClientSettings(IAuthenticationProvider authProvider, ILog log, UnderlyingClientSettings underlyingClientSettings, TimeSpan? defaultTimeout = null)
        {
            AuthProvider = authProvider ?? throw new ArgumentNullException(nameof(authProvider));
            VostokLog = log ?? throw new ArgumentNullException(nameof(log));
            // A null timeout becomes 30 seconds.
            DefaultTimeout = defaultTimeout ?? TimeSpan.FromSeconds(30);
            // May stay null; it is passed on as given.
            UnderlyingClientSettings = underlyingClientSettings;
        }

        public IAuthenticationProvider AuthProvider { get; }

        public TimeSpan DefaultTimeout { get; }

        /// <summary>
        /// Null until EnableResolveApiKeyWithCaching runs. PortalClientCore checks it only when it
        /// first builds its API key client, so enabling caching after that has no effect there.
        /// </summary>
        public ApiKeyCacheSettings ApiKeyCacheSettings { get; private set; }

        public UnderlyingClientSettings UnderlyingClientSettings { get; }


        public void EnableResolveApiKeyWithCaching(ApiKeyCacheSettings settings = null)
        {
            // Passing null still turns caching on, with a default ApiKeyCacheSettings.
            ApiKeyCacheSettings = settings ?? new ApiKeyCacheSettings();
        }

        public ILog VostokLog { get; }
    }
}
