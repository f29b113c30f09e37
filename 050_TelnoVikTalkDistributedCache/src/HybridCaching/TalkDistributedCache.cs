/*
 * Exposes the two-tier cache to callers by handing every call to a TalkHybridCache built over the
 * injected HybridCache and logger. Reads pass no extra flags, so both the local and the
 * distributed tier are consulted. The flags that stop a read from writing come from
 * TalkHybridCache itself. Writes turn the optional expirations into HybridCacheEntryOptions, and
 * the local tier inherits the overall expiration when no local one is given.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Caching.Hybrid;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.DistributedCache.Abstractions;

namespace TelnoVik.Talk.DistributedCache.HybridCaching;

internal class TalkDistributedCache : ITalkDistributedCache
{
    private readonly TalkHybridCache _cache;

    public TalkDistributedCache(HybridCache cache, ILogger<TalkDistributedCache> logger)
    {
        _cache = new(cache, logger);
    }

    public ValueTask<T> Get<T>(string key, CancellationToken token = default)
        => _cache.Get<T>(key, flags: HybridCacheEntryFlags.None, token);

    public ValueTask<MaybeValue<T>> TryGet<T>(string key, CancellationToken token = default)
        => _cache.TryGet<T>(key, flags: HybridCacheEntryFlags.None, token);

    public async ValueTask<T> GetOrCreate<T>(string key, Func<CancellationToken, ValueTask<T>> factory, TimeSpan? expiration = null, TimeSpan? localExpiration = null, IEnumerable<string>? tags = null, bool skipNullCaching = false, CancellationToken token = default)
    {
        // A missing local expiration falls back to expiration. For example, expiration 10 min with
        // localExpiration null gives both tiers 10 min.
        var value = await _cache.GetOrCreate(key, factory, new HybridCacheEntryOptions
        {
            Expiration = expiration,
            LocalCacheExpiration = localExpiration ?? expiration,
        }, tags, token);
        // By this point the factory result has already been stored. A null is therefore cached
        // first and then removed, so the next call runs the factory again.
        if (skipNullCaching && value is null) await Remove(key, token);
        return value;
    }

    public ValueTask Set<T>(string key, T value, TimeSpan? expiration = null, TimeSpan? localExpiration = null, IEnumerable<string>? tags = null, CancellationToken token = default) where T : class
        => _cache.Set(key, value,
                      new()
                          {
                              Expiration = expiration,
                              LocalCacheExpiration = localExpiration ?? expiration,
                          }, tags, token);

    public ValueTask Remove(string key, CancellationToken token = default) => _cache.Remove(key, token);

    public ValueTask RemoveByTag(string tag, CancellationToken token = default) => _cache.RemoveByTag(tag, token);
}
