/*
 * Offers a cache limited to the local tier of the shared HybridCache. Every call goes through
 * TalkHybridCache with the distributed read and write flags set, so entries are never read from or
 * written to the distributed store. Expirations map only to LocalCacheExpiration. Count is read
 * from the MemoryCache passed to the constructor, not from HybridCache.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Caching.Hybrid;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.DistributedCache.Abstractions;

namespace TelnoVik.Talk.DistributedCache.HybridCaching;

internal class TalkInMemoryCache : ITalkInMemoryCache
{
    private readonly MemoryCache _internalCache;
    private readonly TalkHybridCache _cache;
    private readonly HybridCacheEntryFlags _flags;

    public TalkInMemoryCache(HybridCache cache, MemoryCache internalCache, ILogger<TalkInMemoryCache> logger)
    {
        _internalCache = internalCache;
        _cache = new TalkHybridCache(cache, logger);
        // Reads merge these flags with the write-disabling ones in TalkHybridCache, so Get and
        // TryGet check only the local tier and store nothing.
        _flags = HybridCacheEntryFlags.DisableDistributedCacheRead | HybridCacheEntryFlags.DisableDistributedCacheWrite;
    }

    public ValueTask<T> Get<T>(string key, CancellationToken token = default) => _cache.Get<T>(key, _flags, token);

    public ValueTask<MaybeValue<T>> TryGet<T>(string key, CancellationToken token = default) => _cache.TryGet<T>(key, _flags, token);

    public async ValueTask<T> GetOrCreate<T>(string key, Func<CancellationToken, ValueTask<T>> factory, TimeSpan? expiration = null, IEnumerable<string>? tags = null, bool skipNullCaching = false, CancellationToken token = default)
    {
        // Only LocalCacheExpiration is set here; Expiration stays null.
        var value = await _cache.GetOrCreate(key, factory, new()
                                                                 {
                                                                     Flags = _flags,
                                                                     LocalCacheExpiration = expiration,
                                                                 }, tags, token);
        // As in the distributed variant, a null result is first stored locally and then removed,
        // so the factory runs again on the next call.
        if (skipNullCaching && value is null) await Remove(key, token);
        return value;
    }

    public ValueTask Set<T>(string key, T value, TimeSpan? expiration = null, IEnumerable<string>? tags = null, CancellationToken token = default)
        => _cache.Set(key, value, new()
                                      {
                                          LocalCacheExpiration = expiration,
                                          Flags = _flags,
                                      }, tags, token);

    public ValueTask Remove(string key, CancellationToken token = default) => _cache.Remove(key, token);

    public ValueTask RemoveByTag(string tag, CancellationToken token = default) => _cache.RemoveByTag(tag, token);

    /// <summary>
    /// Reflects the injected MemoryCache only. It matches the entries written here only if that
    /// instance is the one backing the HybridCache's local tier.
    /// </summary>
    public int Count => _internalCache.Count;
}
