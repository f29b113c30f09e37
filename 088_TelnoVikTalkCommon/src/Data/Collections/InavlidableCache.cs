/*
 * Caches, per key, the task that produces a value in a MemoryCache, with optional per-entry setup.
 * It can drop one key, several keys, or everything.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Common.Data.Collections;

public class InavlidableCache<TKey, TValue>
{
    public InavlidableCache(ILoggerFactory log, MemoryCacheOptions? options = null, Action<TKey, ICacheEntry>? entrySetter = null)
    {
        _log = log;
        _options = options ?? new MemoryCacheOptions();
        _entrySetter = entrySetter;

        _cache = new MemoryCache(_options, log);
    }

    public Task<TValue> Get(TKey key, Func<TKey, Task<TValue>> valueProducer, Action<TKey, ICacheEntry>? entrySetter = null)
    {
        // The task itself is cached, so later callers share it, even one that fails, until the
        // entry is removed or expires. A per-call setter replaces the constructor default.
        return _cache.GetOrCreate(key,
            entry =>
                {
                    (entrySetter ?? _entrySetter)?.Invoke(key, entry);
                    return valueProducer(key);
                })!;
    }

    public void Set(TKey key, TValue value, Action<TKey, ICacheEntry>? entrySetter = null)
    {
        // The entry enters the cache when it is disposed at the end of the method, which is after
        // the value is set.
        using var entry = _cache.CreateEntry(key);
        (entrySetter ?? _entrySetter)?.Invoke(key, entry);
        entry.Value = Task.FromResult(value);
    }

    public void InvalidateKey(TKey key)
    {
        _cache.Remove(key);
    }

    public void InvalidateKeys(params TKey[] keys)
    {
        foreach (var key in keys)
            _cache.Remove(key);
    }

    public void Invalidate()
    {
        // Swapping in a fresh cache with the same options drops every entry at once.
        _cache = new MemoryCache(_options, _log);
    }

    private readonly Action<TKey, ICacheEntry>? _entrySetter;
    private readonly ILoggerFactory _log;
    private readonly MemoryCacheOptions _options;
    private MemoryCache _cache;
}
