/*
 * Cache-aside helper that returns the cached value, or on a miss runs the factory and stores its
 * value with the factory's options. Concurrent misses each run the factory.
 */
using Microsoft.Extensions.Caching.Distributed;
using TelnoVik.Talk.DistributedCache.Cache;

namespace TelnoVik.Talk.DistributedCache.Extensions;

public static class TalkDistributedCacheExtensions
{
    public static async Task<T?> GetOrCreate<T>(this ITalkDistributedCache cache, string key, Func<Task<(T, DistributedCacheEntryOptions)>> factory)
        where T : class
    {
        var result = await cache.Get<T>(key);
        if (result is not null)
            return result;

        var (value, options) = await factory();

        await cache.Set(key, value, options);

        return value;
    }
}
