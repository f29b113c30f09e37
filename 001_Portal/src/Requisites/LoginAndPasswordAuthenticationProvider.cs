/*
 * Supplies a session id obtained by logging in with a login and password. The session is cached in
 * a static dictionary that all instances share, keyed by the login and password pair. GetSessionId
 * creates the cache entry lazily and drops it when authentication throws or returns nothing. After
 * the entry's 30-minute expiry, it swaps in a new lazy entry that first tries a refresh-token
 * refresh and falls back to a fresh login. The auth client itself authenticates with the API key.
 */
using System;
using System.Collections.Concurrent;
using Vostok.Logging.Abstractions;
using Portal.Auth;
using Portal.Common;
using Portal.ClientEx.Common.Authentication;
using Portal.ClientEx.Common.ClusterClient;

// ReSharper disable once CheckNamespace
namespace Portal.Requisites
{
    public class LoginAndPasswordAuthenticationProvider : IAuthenticationProvider
    {
        public AuthenticationProviderType Type { get; }
        /// <summary>
        /// These are internal and writable, so the clock and the auth client can be replaced after
        /// construction.
        /// </summary>
        internal ITimeService TimeService;
        internal IAuthClient AuthClient;

        private readonly string apiKey;
        private readonly string login;
        private readonly string password;
        private readonly ILog log;
        private readonly Tuple<string, string> sessionsKey;

        internal LoginAndPasswordAuthenticationProvider(PortalCredentials portalCredentials,
                                                        ILog log,
                                                        IClusterClientFactory authClusterClientFactory,
                                                        IClusterClientFactory sessionsClusterClientFactory,
                                                        TimeSpan? timeout = null,
                                                        UnderlyingClientSettings underlyingClientSettings = null)
        {
            apiKey = portalCredentials.ApiKey;
            login = portalCredentials.Login;
            password = portalCredentials.Password;
            // A null log is replaced by a SilentLog, so later Warn calls need no null checks.
            this.log = log?.ForContext(nameof(LoginAndPasswordAuthenticationProvider)) ?? new SilentLog();
            sessionsKey = Tuple.Create(login, password);

            TimeService = new DefaultTimeService();
            var clientSettings = new ClientSettings(
                new ApiKeyAuthenticationProvider(apiKey),
                this.log,
                underlyingClientSettings,
                timeout);
            AuthClient = new AuthClient(clientSettings, authClusterClientFactory, sessionsClusterClientFactory);
        }

        public string GetApiKey()
        {
            return apiKey;
        }

        public string GetSessionId()
        {
            // The Lazy makes concurrent callers with the same credentials share one Authenticate
            // call instead of each logging in.
            var sessionResponseValueFactory = Sessions.GetOrAdd(sessionsKey,
                key => new Lazy<SessionCacheInfo>(() => new SessionCacheInfo
                {
                    SessionResponse = Authenticate(),
                    ExpireDateTime = GetExpirationDateTime()
                }));

            // Starts as an empty entry, so if the Lazy throws, SessionResponse stays null and the
            // check below returns null.
            var resultCache = new SessionCacheInfo();
            try
            {
                resultCache = sessionResponseValueFactory.Value;
            }
            catch (Exception ex)
            {
                log.Warn($"Exception occured when trying to get session: {ex}");
                // A Lazy keeps the exception it threw, so the entry is removed; otherwise every
                // later call would rethrow the same failure.
                Sessions.TryRemove(sessionsKey, out _);
            }

            if (resultCache.SessionResponse is null)
            {
                Sessions.TryRemove(sessionsKey, out _);
                return null;
            }

            RefreshIfNecessary(resultCache, sessionResponseValueFactory);

            // If another thread removed the entry in the meantime, null is returned; reading Value
            // here runs the refresh of a replacement that was just installed.
            if (Sessions.TryGetValue(sessionsKey, out sessionResponseValueFactory))
            {
                resultCache = sessionResponseValueFactory.Value;
                return resultCache.SessionResponse.Sid;
            }

            return null;
        }

        private SessionResponse Authenticate()
        {
            var result = AuthClient.AuthByPassAsync2(new AuthByPassRequest(login, password)).Result;
            if (result.IsSuccessful())
                return result.Response;

            // A failed login is logged as a warning with the login name and returns null, which
            // GetSessionId treats as having no session.
            log.Warn("Не удалось аутентифицироваться по логину {login}.", login);
            return null;
        }

        private void RefreshIfNecessary(SessionCacheInfo sessionCacheInfo, Lazy<SessionCacheInfo> sessionCacheInfoLazy)
        {
            // TryUpdate swaps only if the stored entry is still the one that was read, so
            // concurrent callers install at most one replacement for each expired entry.
            if (TimeService.GetCurrentUtcTime() >= sessionCacheInfo.ExpireDateTime)
                Sessions.TryUpdate(sessionsKey, new Lazy<SessionCacheInfo>(() =>
                {
                    // If both the refresh and the login fail, the old entry is kept with its past
                    // expiry, so the next call tries again.
                    var result = RefreshSession(sessionCacheInfo) ?? Authenticate();
                    if (result is null)
                        return sessionCacheInfo;
                    return new SessionCacheInfo
                    {
                        SessionResponse = result,
                        ExpireDateTime = GetExpirationDateTime()
                    };
                }), sessionCacheInfoLazy);
        }

        private SessionResponse RefreshSession(SessionCacheInfo sessionCacheInfo)
        {
            var result = AuthClient.RefreshSession(new RefreshSessionRequest(sessionCacheInfo.SessionResponse.Sid,
                                                       sessionCacheInfo.SessionResponse.RefreshToken)).Result;

            if (!result.IsSuccessful())
                return null;

            return result.Response;
        }

        private DateTime GetExpirationDateTime()
        {
            // Expiry is counted locally from when the session was obtained: 12:00 UTC gives 12:30.
            return TimeService.GetCurrentUtcTime().Add(TimeSpan.FromMinutes(30));
        }

        internal static readonly ConcurrentDictionary<Tuple<string, string>, Lazy<SessionCacheInfo>> Sessions = new ConcurrentDictionary<Tuple<string, string>, Lazy<SessionCacheInfo>>();
    }
}
