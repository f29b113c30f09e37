/*
 * Keeps named integer counters with optional expiry in process memory. Each public method gets or
 * creates the key's InMemoryValue with GetOrAdd, updates it with a lock-free compare-and-swap and
 * returns the new count as a completed task. A background loop started by the constructor removes
 * expired entries every 60 seconds until DisposeAsync sets the disposed flag. An expired counter
 * that has not yet been swept starts over at its next increment or decrement.
 */
using System.Collections.Concurrent;

namespace TelnoVik.Talk.DistributedCache.Counter;

internal class InMemoryCounter : ITalkDistributedCounter, IAsyncDisposable
{
    private bool                         _isDisposed;
    private readonly TimeSpan            _periodCleanFallbackInMemoryDictionary = TimeSpan.FromSeconds(60);
    private readonly ConcurrentDictionary<string, InMemoryValue> _fallbackInMemoryCache                 = new();

    /// <summary>
    /// Starts the cleanup sweep at construction, so callers need no separate start call; the loop
    /// stops only after DisposeAsync.
    /// </summary>
    internal InMemoryCounter()
    {
        Task.Factory.StartNew(CleanFallbackInMemoryCache, TaskCreationOptions.LongRunning);
    }

    public Task<int> Increment(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
        => Task.FromResult(_fallbackInMemoryCache.GetOrAdd(key, _ => new InMemoryValue(expirationTime)).IncrementBy(1, expirationTime, expirationMode));

    public Task<int> IncrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
        => Task.FromResult(_fallbackInMemoryCache.GetOrAdd(key, _ => new InMemoryValue(expirationTime)).IncrementBy(count, expirationTime, expirationMode));

    public Task<int> Decrement(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
        => Task.FromResult(_fallbackInMemoryCache.GetOrAdd(key, _ => new InMemoryValue(expirationTime)).DecrementBy(1, expirationTime, expirationMode));

    public Task<int> DecrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
        => Task.FromResult(_fallbackInMemoryCache.GetOrAdd(key, _ => new InMemoryValue(expirationTime)).DecrementBy(count, expirationTime, expirationMode));

    /// <summary>
    /// Creates the counter at zero when the key is missing; otherwise changes only the expiry and
    /// keeps the current count.
    /// </summary>
    public Task SetExpiration(string key, TimeSpan expirationTime)
        => Task.FromResult(_fallbackInMemoryCache.GetOrAdd(key, _ => new InMemoryValue(expirationTime)).SetExpire(expirationTime));

    private async Task CleanFallbackInMemoryCache()
    {
        while (!_isDisposed)
        {
            // A ConcurrentDictionary may be enumerated while entries are removed; the key/value
            // overload of TryRemove deletes the entry only if the key still maps to this same
            // InMemoryValue instance.
            foreach (var item in _fallbackInMemoryCache.Where(x => x.Value.IsExpired()))
                _fallbackInMemoryCache.TryRemove(item);

            await Task.Delay(_periodCleanFallbackInMemoryDictionary);
        }
    }

    /// <summary>
    /// Only sets the flag; the sweep loop sees it at its next check, after its current 60-second
    /// wait.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        if (_isDisposed)
            return ValueTask.CompletedTask;

        _isDisposed = true;
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Holds the count and its expiry in one immutable InternalValue, so both change together in a
    /// single atomic swap.
    /// </summary>
    private class InMemoryValue
    {
        private volatile InternalValue _internalValue;

        public InMemoryValue(TimeSpan? expirationTime)
        {
            // A null expiration gives DateTime.MaxValue, so the counter never expires.
            _internalValue = new InternalValue(0, expirationTime != null ? DateTime.UtcNow.Add(expirationTime.Value) : DateTime.MaxValue);
        }

        public int GetCounter() => _internalValue.Counter;

        public bool IsExpired() => _internalValue.ExpirationTime <= DateTime.UtcNow;

        public int IncrementBy(uint value, TimeSpan? expirationTime, TalkDistributedCounterMode expirationMode)
        {
            InternalValue previousValue;
            InternalValue newValue;
            do
            {
                previousValue = _internalValue;
                // Retries until no other thread has swapped the value in between. For example,
                // count 5 and not expired, IncrementBy 3 gives 8; if the snapshot had expired, the
                // count restarts at 3.
                newValue = new InternalValue(previousValue.ExpirationTime <= DateTime.UtcNow ? (int)value : previousValue.Counter + (int)value,
                                             GetExpirationTime(expirationTime, expirationMode, previousValue));
            } while (Interlocked.CompareExchange(ref _internalValue, newValue, previousValue) != previousValue);
            return newValue.Counter;
        }

        public int DecrementBy(uint value, TimeSpan? expirationTime, TalkDistributedCounterMode expirationMode)
        {
            InternalValue previousValue;
            InternalValue newValue;
            do
            {
                previousValue = _internalValue;
                // Works like IncrementBy in reverse: after expiry, decrementing by 2 gives -2
                // rather than continuing from the old count.
                newValue = new InternalValue(previousValue.ExpirationTime <= DateTime.UtcNow ? -(int)value : previousValue.Counter - (int)value,
                                             GetExpirationTime(expirationTime, expirationMode, previousValue));
            } while (Interlocked.CompareExchange(ref _internalValue, newValue, previousValue) != previousValue);
            return newValue.Counter;
        }

        public int SetExpire(TimeSpan expirationTime)
        {
            InternalValue previousValue;
            InternalValue newValue;
            do
            {
                previousValue = _internalValue;
                newValue = new InternalValue(previousValue.Counter, DateTime.UtcNow.AddSeconds(expirationTime.TotalSeconds));
            } while (Interlocked.CompareExchange(ref _internalValue, newValue, previousValue) != previousValue);
            return newValue.Counter;
        }

        /// <summary>
        /// NoExpiration clears the expiry. SetExpireAtStart keeps a deadline that has not passed,
        /// so a 10-second window opened at t=0 still ends at t=10 after increments at t=3 and t=7.
        /// SetExpireEveryInc moves the deadline to now plus the span on every call. A null span
        /// adds zero.
        /// </summary>
        private static DateTime GetExpirationTime(TimeSpan? expirationTime, TalkDistributedCounterMode expirationMode, InternalValue snapshotValue)
            => expirationMode switch
                {
                    TalkDistributedCounterMode.NoExpiration     => DateTime.MaxValue,
                    TalkDistributedCounterMode.SetExpireAtStart => snapshotValue.ExpirationTime <= DateTime.UtcNow ? DateTime.UtcNow.Add(expirationTime ?? TimeSpan.Zero) : snapshotValue.ExpirationTime,
                    TalkDistributedCounterMode.SetExpireEveryInc => DateTime.UtcNow.Add(expirationTime ?? TimeSpan.Zero),
                    _                                            => throw new ArgumentOutOfRangeException(nameof(expirationMode), expirationMode, null)
                };

        /// <summary>
        /// Interlocked.CompareExchange compares this record by reference, not by its value
        /// equality.
        /// </summary>
        private record InternalValue(int Counter, DateTime ExpirationTime);
    }
}
