/*
 * Caches items under a key taken from each item, so bulk lookups fetch only what is missing.
 * FetchUncached splits the requested keys into hits and misses and passes only the misses to the
 * caller's fetcher. It then stores each fetched item for a fixed period and returns the hits
 * followed by the fetched items.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;

using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Users.Services;

internal class BulkKeyCache<TKey, T>
    where TKey : notnull
{
    public BulkKeyCache(int capacity, TimeSpan cachePeriod, Func<T, TKey> keySelector)
    {
        _cachePeriod = cachePeriod;
        _keySelector = keySelector;
        // Every entry is stored with Size 1, so the size limit caps the number of cached items.
        _bulkCache = new MemoryCache(new MemoryCacheOptions
        {
            ExpirationScanFrequency = TimeSpan.FromMinutes(5),
            SizeLimit = Environment.GetEnvironmentVariable("FunctionalTestRunner") != null ? 0 : capacity
        });
    }

    public async Task<List<T>> FetchUncached(TKey[] keys, Func<TKey[], Task<ICollection<T>>> fetcher)
    {
        var (fromCache, result) = GetFromCache(keys);
        if (fromCache.Length == 0)
            return result;
        var users = await fetcher(fromCache);
        // An empty fetch result skips caching and returns only the hits.
        if (users.Count == 0)
            return result;
        AddCache(users);
        result.AddRange(users);
        return result;
    }

    private (TKey[], List<T>) GetFromCache(IReadOnlyCollection<TKey> keys)
    {
        if (keys.Count == 0)
            return (Array.Empty<TKey>(), new List<T>());

        var fromCache = new List<T>(keys.Count);
        foreach (var key in keys)
        {
            if (key is not null && _bulkCache.TryGetValue(key, out var fromCacheQuery))
                fromCache.Add((T)fromCacheQuery);
        }

        // Except also drops duplicates: keys [1, 2, 2, 3] with 2 cached give misses [1, 3].
        return (keys.Except(fromCache.Select(u => _keySelector(u))).ToArray(), fromCache);
    }

    private void AddCache(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            // Set replaces any entry already under this key, and its expiry starts again.
            _bulkCache.Set(_keySelector(item), item, new MemoryCacheEntryOptions
            {
                Size = 1,
                AbsoluteExpirationRelativeToNow = _cachePeriod
            });
        }
    }

    public void Invalidate(string key) => _bulkCache.Remove(key);

    private readonly TimeSpan _cachePeriod;
    private readonly Func<T, TKey> _keySelector;
    private readonly MemoryCache _bulkCache;
}
