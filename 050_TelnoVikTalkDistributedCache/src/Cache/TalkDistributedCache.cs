/*
 * This is the cache that callers resolve from dependency injection. Each operation checks the key,
 * then passes paired main and fallback calls to WrapOperation. WrapOperation uses the main cache
 * unless caching is disabled or a recent main-cache failure has opened the fallback window.
 * Nothing copies entries between the two stores, so values written during that window exist only
 * in the fallback.
 */
using Microsoft.Extensions.Caching.Distributed;

using TelnoVik.Talk.DistributedCache.Configurations;

namespace TelnoVik.Talk.DistributedCache.Cache;

internal class TalkDistributedCache : TalkDistributedBase, ITalkDistributedCache
{
    public TalkDistributedCache(DistributedCacheConfiguration configuration, ITalkDistributedCache mainCache, ITalkDistributedCache fallbackCache)
        : base(configuration)
    {
        _mainCache = mainCache;
        _fallbackCache = fallbackCache;
    }

    public async Task<T?> Get<T>(string key, CancellationToken token = default)
        where T : class
    {
        // A null key throws ArgumentNullException here, before either cache is reached, even while
        // the fallback is active.
        ArgumentNullException.ThrowIfNull(key);

        return await WrapOperation(async () => await _mainCache.Get<T>(key, token),
                                   async () => await _fallbackCache.Get<T>(key, token));
    }

    public async Task Set<T>(string key, T value, DistributedCacheEntryOptions? options = default, CancellationToken token = default)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(key);

        await WrapOperation(async () => await _mainCache.Set(key, value, options, token),
                            async () => await _fallbackCache.Set(key, value, options, token));
    }

    public async Task Remove(string key, CancellationToken token = default)
    {
        ArgumentNullException.ThrowIfNull(key);

        await WrapOperation(async () => await _mainCache.Remove(key, token),
                            async () => await _fallbackCache.Remove(key, token));
    }

    private readonly ITalkDistributedCache _mainCache;
    private readonly ITalkDistributedCache _fallbackCache;
}
