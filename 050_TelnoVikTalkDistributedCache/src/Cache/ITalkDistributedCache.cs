/*
 * Async get, set and remove of class-typed values by string key, implemented by the Redis,
 * in-memory and fallback-switching caches below.
 */
using Microsoft.Extensions.Caching.Distributed;

namespace TelnoVik.Talk.DistributedCache.Cache;

public interface ITalkDistributedCache
{
    Task<T?> Get<T>(string key, CancellationToken token = default)
        where T : class;

    Task Set<T>(string key, T value, DistributedCacheEntryOptions? options = default, CancellationToken token = default)
        where T : class;

    Task Remove(string key, CancellationToken token = default);
}
