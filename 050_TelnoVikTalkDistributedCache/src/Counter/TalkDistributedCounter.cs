/*
 * Routes each counter operation either to a main counter or to a fallback counter, both supplied
 * by the caller, using the switching rules of TalkDistributedCounterBase. Each counting method
 * checks the key for null before any call and normalises the expiration mode. It then passes
 * identical arguments to both delegates, so either side sees the same request.
 */
using JetBrains.Annotations;

using TelnoVik.Talk.DistributedCache.Configurations;
using TelnoVik.Talk.DistributedCache.Exceptions;

namespace TelnoVik.Talk.DistributedCache.Counter;

/// <summary>
/// Implements ITalkDistributedCounter itself while wrapping two other implementations, so callers
/// see one counter whichever side served the call.
/// </summary>
internal class TalkDistributedCounter : TalkDistributedCounterBase, ITalkDistributedCounter
{
    private readonly ITalkDistributedCounter _mainCounter;
    private readonly ITalkDistributedCounter _fallbackCounter;

    public TalkDistributedCounter([NotNull] DistributedCacheConfiguration configuration, ITalkDistributedCounter mainCounter, ITalkDistributedCounter fallbackCounter)
        : base(configuration)
    {
        _mainCounter = mainCounter;
        _fallbackCounter = fallbackCounter;
    }

    public async Task<int> Increment(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        ArgumentNullException.ThrowIfNull(key);

        // Without an expiration time, the requested mode is lowered to NoExpiration. For example,
        // Increment("k") with the default SetExpireAtStart reaches the inner counter as
        // NoExpiration with a null time.
        if (expirationTime is null)
            expirationMode = TalkDistributedCounterMode.NoExpiration;

        // The main delegate runs unless the fallback window is open or the cache is disabled. If
        // it throws a TalkDistributedCacheException, the same call is rerun on the fallback
        // counter.
        return await WrapOperation(
            async () => await _mainCounter.Increment(key, expirationTime, expirationMode),
            async () => await _fallbackCounter.Increment(key, expirationTime, expirationMode));
    }

    public async Task<int> IncrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        ArgumentNullException.ThrowIfNull(key);

        if (expirationTime is null)
            expirationMode = TalkDistributedCounterMode.NoExpiration;

        return await WrapOperation(
            async () => await _mainCounter.IncrementBy(key, count, expirationTime, expirationMode),
            async () => await _fallbackCounter.IncrementBy(key, count, expirationTime, expirationMode));
    }

    public async Task<int> Decrement(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        ArgumentNullException.ThrowIfNull(key);

        if (expirationTime is null)
            expirationMode = TalkDistributedCounterMode.NoExpiration;

        return await WrapOperation(
            async () => await _mainCounter.Decrement(key, expirationTime, expirationMode),
            async () => await _fallbackCounter.Decrement(key, expirationTime, expirationMode));
    }

    public async Task<int> DecrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        ArgumentNullException.ThrowIfNull(key);

        if (expirationTime is null)
            expirationMode = TalkDistributedCounterMode.NoExpiration;

        return await WrapOperation(
            async () => await _mainCounter.DecrementBy(key, count, expirationTime, expirationMode),
            async () => await _fallbackCounter.DecrementBy(key, count, expirationTime, expirationMode));
    }

    /// <summary>
    /// Forwards the key and time as given. No mode normalisation applies here, since the time is
    /// not optional.
    /// </summary>
    public async Task SetExpiration(string key, TimeSpan expirationTime)
    {
        await WrapOperation(
            async () => await _mainCounter.SetExpiration(key, expirationTime),
            async () => await _fallbackCounter.SetExpiration(key, expirationTime));
    }
}
