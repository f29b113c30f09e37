/*
 * Serves items by key from an in-memory cache and calls a caller-supplied batch fetcher only for
 * the keys that are missing. FetchUncached splits the requested keys through GetFromCache and
 * passes the misses to the fetcher in one call. AddCache then stores what comes back under the key
 * the key selector derives from each item. The result holds cached items first, then fetched ones,
 * and each entry counts as size 1 against the capacity and expires a fixed period after it is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Caching.Memory;

namespace TelnoVik.Talk.Common.Data.Collections;

public class BulkKeyCache<TKey, T>
{
    public BulkKeyCache(int capacity, TimeSpan cachePeriod, Func<T, TKey> keySelector)
    {
        _cachePeriod = cachePeriod;
        _keySelector = keySelector;
        // When the FunctionalTestRunner variable is set, the size limit is zero, so no size-1
        // entry fits and every key goes to the fetcher.
        _bulkCache = new MemoryCache(
            new MemoryCacheOptions
            {
                ExpirationScanFrequency = TimeSpan.FromMinutes(5),
                SizeLimit = Environment.GetEnvironmentVariable("FunctionalTestRunner") != null
                                ? 0 // note: zero at functional tests becouse of large amount of tests (more then 2000)
                                : capacity
            });
    }

    public async Task<List<T>> FetchUncached(TKey[] keys, Func<TKey[], Task<ICollection<T>>> fetcher)
    {
        var (needFetchingKeys, cachedItems) = GetFromCache(keys);
        if (needFetchingKeys.Length == 0)
            return cachedItems;

        var items = await fetcher(needFetchingKeys);
        // Keys the fetcher returns nothing for are not cached, so the next call asks for them
        // again.
        if (items.Count == 0)
            return cachedItems;

        AddCache(items);

        cachedItems.AddRange(items);
        return cachedItems;
    }

    private (TKey[] needFetchingKeys, List<T> cachedItems) GetFromCache(IReadOnlyCollection<TKey> keys)
    {
        if (keys.Count == 0)
            return (Array.Empty<TKey>(), new List<T>());

        var cachedItems = new List<T>(keys.Count);
        foreach (var key in keys)
        {
            if (key != null && _bulkCache.TryGetValue(key, out var cacheItem))
            {
                cachedItems.Add((T)cacheItem);
            }
        }

        // Cached items are matched back to keys through the key selector, and Except also drops
        // duplicates. With keys [1, 1, 2] and 2 cached, the fetch list is [1], while a duplicated
        // cached key adds its item twice. Null keys are never looked up and end up in the fetch
        // list.
        var needFetchingKeys = keys.Except(cachedItems.Select(u => _keySelector(u))).ToArray();
        return (needFetchingKeys, cachedItems);
    }

    private void AddCache(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            _bulkCache.Set(
                _keySelector(item), item, new MemoryCacheEntryOptions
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
