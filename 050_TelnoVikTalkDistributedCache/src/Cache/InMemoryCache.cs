/*
 * Process-local cache that the registration code uses as the fallback behind Redis. Values are
 * kept as UTF-8 JSON bytes in an IMemoryCache, so each Get deserializes a new object instead of
 * handing back the stored instance. All work runs synchronously and returns completed tasks, and
 * the cancellation tokens are ignored.
 */
using System.Text;
using System.Text.Json;

using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;

using TelnoVik.Talk.DistributedCache.Configurations;

namespace TelnoVik.Talk.DistributedCache.Cache;

internal class InMemoryCache : ITalkDistributedCache
{
    private readonly IMemoryCache _memoryCache;
    private readonly DistributedCacheConfiguration _configuration;

    public InMemoryCache(IMemoryCache memoryCache, DistributedCacheConfiguration configuration)
    {
        _memoryCache = memoryCache;
        _configuration = configuration;
    }

    public Task<T?> Get<T>(string key, CancellationToken token = default)
        where T : class
    {
        // A missing key, or an entry whose value is not a byte array, yields null.
        var resultBytes = _memoryCache.Get(key) as byte[];
        if (resultBytes is not null)
        {
            var value = JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(resultBytes));
            return Task.FromResult(value);
        }

        return Task.FromResult<T?>(null);
    }

    public Task Set<T>(string key, T value, DistributedCacheEntryOptions? options = default, CancellationToken token = default)
        where T : class
    {
        // The configured default lifetime applies unless the caller passes options. In that case
        // only their AbsoluteExpirationRelativeToNow is copied, and if it is null the entry gets
        // no absolute expiry.
        MemoryCacheEntryOptions opts = new()
        {
            AbsoluteExpirationRelativeToNow = _configuration.AbsoluteExpirationRelativeToNow
        };

        if (options != null)
            opts = new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = options.AbsoluteExpirationRelativeToNow
            };

        _memoryCache.Set(key, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value)), opts);

        return Task.CompletedTask;
    }

    public Task Remove(string key, CancellationToken token = default)
    {
        _memoryCache.Remove(key);

        return Task.CompletedTask;
    }
}
