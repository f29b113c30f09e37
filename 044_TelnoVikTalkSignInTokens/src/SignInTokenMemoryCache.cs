/*
 * Implements ISignInTokenCache over ITalkInMemoryCache. Each entry's key joins the domain id and
 * token key with an underscore, so domain d1 and key abc give d1_abc. Each entry's lifetime is
 * capped at nine hours.
 */
using System.Threading;

using TelnoVik.Talk.DistributedCache.Abstractions;

namespace TelnoVik.Talk.SignInTokens
{
    internal class SignInTokenMemoryCache : ISignInTokenCache
    {
        private static readonly TimeSpan MaxCacheTime = TimeSpan.FromHours(9);
        private readonly ITalkInMemoryCache _cache;

        public SignInTokenMemoryCache(ITalkInMemoryCache cache)
        {
            _cache = cache;
        }

        public async ValueTask AddToken(SignInToken signInToken, CancellationToken token = default)
        {
            // The lifetime is the time left until ExpiredAt, capped by MaxCacheTime. A token
            // expiring in 12 hours is cached for 9 hours, and one expiring in 30 minutes is cached
            // for 30 minutes. An already expired token gives a negative span, which is passed on
            // unchanged.
            var expiredTime = signInToken.ExpiredAt - DateTime.UtcNow;
            if (expiredTime > MaxCacheTime)
            {
                expiredTime = MaxCacheTime;
            }

            await _cache.Set(GetCacheKey(signInToken.DomainId, signInToken.Key), signInToken, expiredTime, token: token);
        }

        public async ValueTask<SignInToken?> GetToken(string domainId, string key, CancellationToken token = default)
        {
            var cachedToken = await _cache.Get<SignInToken>(GetCacheKey(domainId, key), token);
            return cachedToken;
        }

        public async ValueTask RemoveToken(string domainId, string key, CancellationToken token = default)
        {
            await _cache.Remove(GetCacheKey(domainId, key), token: token);
        }

        private static string GetCacheKey(string domainId, string key)
        {
            return $"{domainId}_{key}";
        }
    }
}
