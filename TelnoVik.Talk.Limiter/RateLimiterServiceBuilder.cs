/*
 * Keeps sliding-window rate limiters in this process's memory. The builder hands out one cached
 * limiter for each scope, name, limit and interval. Each limiter keeps a queue of try times per
 * key set and drops the expired times before it counts a new try. The counts are lost on restart
 * and are not shared between processes.
 */
using System.Collections.Concurrent;

namespace TelnoVik.Talk.Limiter;

/// <summary>
/// Limiters kept in this process's memory.
/// </summary>
public class RateLimiterServiceBuilder : IRateLimiterServiceBuilder
{
    public IRateLimiterService GetLimiterService(string name, int limit, TimeSpan interval, string scope)
    {
        // The limit and interval are part of the key, so the same scope and name with a different
        // limit or interval get a separate limiter with separate counts.
        return _limiters.GetOrAdd($"{scope}:{name}:{limit}:{interval.Ticks}", _ => new MemoryRateLimiterService(limit, interval));
    }

    private readonly ConcurrentDictionary<string, IRateLimiterService> _limiters = new();
}

/// <summary>
/// Sliding window: the tries of a key set made within the last interval count against the limit.
/// </summary>
public class MemoryRateLimiterService : IRateLimiterService
{
    public MemoryRateLimiterService(int limit, TimeSpan interval)
    {
        _limit = limit;
        _interval = interval;
    }

    /// <summary>
    /// Example with limit 3 and a one-minute interval: three tries return 2, 1 and 0; further tries
    /// return -1 until the oldest try is a minute old.
    /// </summary>
    public Task<long> AddTry(params string[] keys)
    {
        var now = DateTime.UtcNow;
        // Keys are joined with the unit separator, so ("a","bc") and ("ab","c") count separately.
        // Each queue is locked while it is trimmed and counted.
        var tries = _tries.GetOrAdd(string.Join("\u001f", keys), _ => new Queue<DateTime>());
        lock (tries)
        {
            // The >= means a try exactly one interval old has already expired.
            while (tries.Count > 0 && now - tries.Peek() >= _interval)
                tries.Dequeue();
            // A limit of zero or less rejects every try.
            if (tries.Count >= _limit)
                return Task.FromResult(-1L);
            tries.Enqueue(now);
            return Task.FromResult((long)(_limit - tries.Count));
        }
    }

    private readonly int _limit;
    private readonly TimeSpan _interval;
    private readonly ConcurrentDictionary<string, Queue<DateTime>> _tries = new();
}
