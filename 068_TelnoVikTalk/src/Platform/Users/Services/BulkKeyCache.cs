/*
 * Serves a batch of keys partly from ITalkInMemoryCache and partly from a fetcher that the caller
 * supplies. Each fetched item is stored for cachePeriod under the key that keySelector takes from
 * it. Invalidate removes one key, so the next lookup for it fetches it again.
 */
using TelnoVik.Talk.DistributedCache.Abstractions;

namespace TelnoVik.Talk.Platform.Users.Services
{
    /// <summary>
    /// Bulk lookups over a keyed in-memory cache: cached items are served from it and only the
    /// missing keys are fetched. The cache key is the key's text form.
    /// </summary>
    internal class BulkKeyCache<TKey, T>
    {
        public BulkKeyCache(ITalkInMemoryCache cache, TimeSpan cachePeriod, Func<T, TKey> keySelector)
        {
            _cache = cache;
            _cachePeriod = cachePeriod;
            _keySelector = keySelector;
        }

        public async Task<List<T>> FetchUncached(TKey[] keys, Func<TKey[], Task<ICollection<T>>> fetcher)
        {
            var cachedItems = new List<T>(keys.Length);
            var needFetchingKeys = new List<TKey>();
            // Duplicate keys are looked up only once.
            foreach (var key in keys.Distinct())
            {
                // A null key skips the cache lookup.
                var cached = key == null ? default : await _cache.TryGet<T>(CacheKey(key));
                if (cached.HasValue)
                    cachedItems.Add(cached.Value);
                else
                    needFetchingKeys.Add(key);
            }

            // When every key is cached, the fetcher is not called.
            if (needFetchingKeys.Count == 0)
                return cachedItems;

            var items = await fetcher(needFetchingKeys.ToArray());
            foreach (var item in items)
                await _cache.Set(CacheKey(_keySelector(item)), item, _cachePeriod);

            // Cached items come first and fetched ones follow, so the order of keys is not kept.
            // Keys the fetcher does not return are missing from the result.
            cachedItems.AddRange(items);
            return cachedItems;
        }

        /// <summary>
        /// Blocks the caller until the removal finishes.
        /// </summary>
        public void Invalidate(TKey key) => _cache.Remove(CacheKey(key)).AsTask().GetAwaiter().GetResult();

        private static string CacheKey(TKey key) => key!.ToString()!;

        private readonly ITalkInMemoryCache _cache;
        private readonly TimeSpan _cachePeriod;
        private readonly Func<T, TKey> _keySelector;
    }
}
