/*
 * Caches values per key so that a stale value is still served while a fresh one is fetched in the
 * background, and callers get an answer even when the factory is slow or fails. GetAsync answers
 * hits straight from activeCache. Misses and renewals share one factory task per key through
 * inProgress, and renewLocks allows one background renewal per key at a time. A loop started by
 * the constructor removes entries past their alive deadline until Dispose cancels it, and a random
 * trim thins the cache when its approximate size reaches the limit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Vostok.Commons.Threading;

namespace Portal.ClientEx.Common.Caching
{
    internal class FailoverCache<TKey, TValue> : IDisposable
    {
        private readonly ConcurrentDictionary<TKey, CacheItem> activeCache;

        private readonly FailoverCacheSettings cacheSettings;
        private readonly IDelayProvider delayProvider;

        private readonly CancellationTokenSource disposingCts;

        private readonly ConcurrentDictionary<TKey, Lazy<Task<TValue>>> inProgress;
        private readonly ConcurrentDictionary<TKey, IntPtr> renewLocks;
        private readonly ICacheValueFactory<TKey, TValue> valueFactory;

        /// <summary>
        /// Approximate entry count: it rises once per newly added key and is reset to the real
        /// count by each sweep and each trim. It only decides when to trim.
        /// </summary>
        private volatile int activeCacheDirtySize;

        private volatile int disposingState;
        private int trimmingState;

        public FailoverCache(
            FailoverCacheSettings cacheSettings,
            ICacheValueFactory<TKey, TValue> valueFactory,
            IEqualityComparer<TKey> keyEqualityComparer = null,
            IDelayProvider delayProvider = null)
        {
            this.cacheSettings = cacheSettings ?? throw new ArgumentNullException(nameof(cacheSettings));
            this.valueFactory = valueFactory ?? throw new ArgumentNullException(nameof(valueFactory));
            this.delayProvider = delayProvider ?? new DefaultDelayProvider();

            if (keyEqualityComparer == null)
            {
                keyEqualityComparer = EqualityComparer<TKey>.Default;
            }

            activeCache = new ConcurrentDictionary<TKey, CacheItem>(keyEqualityComparer);
            inProgress = new ConcurrentDictionary<TKey, Lazy<Task<TValue>>>(keyEqualityComparer);
            renewLocks = new ConcurrentDictionary<TKey, IntPtr>(keyEqualityComparer);

            disposingCts = new CancellationTokenSource();

            Task.Run(CollectDeadEntriesInLoop);
        }

        public Task<TValue> GetAsync(TKey key)
        {
            if (disposingState > 0)
            {
                throw new ObjectDisposedException(nameof(FailoverCache<TKey, TValue>));
            }

            // A hit is returned even past its alive deadline, as long as the sweep has not removed
            // it yet.
            if (!activeCache.TryGetValue(key, out var item))
            {
                return GetUsingSlowPathAsync(key);
            }

            // The stale value is still returned now; the refresh only affects later calls.
            if (!item.IsWarm)
            {
                RenewInBackground(key);
            }

            return item.ValueTask;
        }

        public void Dispose()
        {
            // Exchange lets the shutdown run only once; after it, GetAsync throws
            // ObjectDisposedException.
            if (Interlocked.Exchange(ref disposingState, 1) != 0)
            {
                return;
            }

            // ReSharper disable once MethodSupportsCancellation
            disposingCts?.Cancel();
            disposingCts?.Dispose();
        }

        private void RenewInBackground(TKey key)
        {
            if (!renewLocks.TryAdd(key, IntPtr.Zero))
            {
                return;
            }

            // The lock is released when the fetch finishes, whether it succeeded or failed, so a
            // later stale hit can try again.
            Task.Run(() => GetUsingSlowPathAsync(key)
                .ContinueWith(_ => renewLocks.TryRemove(key, out var _)));
        }

        private async Task<TValue> GetUsingSlowPathAsync(TKey key)
        {
            // Lazy defers the factory call: only the Lazy that wins GetOrAdd is ever evaluated, so
            // concurrent callers for one key share a single CreateCacheEntry task.
            var valueFactoryLazy = new Lazy<Task<TValue>>(() => CreateCacheEntry(key));
            var valueTaskLazy = inProgress.GetOrAdd(key, valueFactoryLazy);

            if (!activeCache.TryGetValue(key, out var item) || !item.IsWarm)
            {
                return await valueTaskLazy.Value.ConfigureAwait(false);
            }

            // A warm entry appeared in the meantime. If the Lazy inserted was this call's own
            // unstarted one, the in-progress entry is dropped.
            if (ReferenceEquals(valueFactoryLazy, valueTaskLazy))
            {
                inProgress.TryRemove(key, out _);
            }

            // Cached tasks come from Task.FromResult, so Result is already complete and does not
            // block.
            return item.ValueTask.Result;
        }

        private async Task<TValue> CreateCacheEntry(TKey key)
        {
            try
            {
                var result = await valueFactory.CreateAsync(key).ConfigureAwait(false);
                ApplyFactoryResult(key, result);

                return result.Result;
            }
            finally
            {
                // The shared task is removed on success and on failure alike, so the next miss
                // starts a new factory call instead of reusing a finished or faulted one. A
                // failure reaches every awaiter and leaves any old entry unchanged.
                inProgress.TryRemove(key, out _);
            }
        }

        private void ApplyFactoryResult(TKey key, CacheFactoryResult<TValue> result)
        {
            if (result.ShouldBeCached)
            {
                // With the default limit of 10,000, once the count reaches 10,000 the next cached
                // write trims first; a limit of 0 makes every cached write try to trim.
                if (activeCacheDirtySize >= cacheSettings.MaxCacheEntries)
                {
                    Trim(cacheSettings.TrimFraction);
                }

                if (!activeCache.TryGetValue(key, out var cacheItem))
                {
                    Interlocked.Increment(ref activeCacheDirtySize);
                }
                
                activeCache[key] = new CacheItem(
                    Task.FromResult(result.Result),
                    cacheSettings.WarmDuration,
                    cacheSettings.AliveDuration);
            }
            else if (activeCache.TryGetValue(key, out var item))
            {
                // Value not to be cached: the old value is stored again with fresh deadlines, so
                // later reads keep getting it, while the caller of this fetch still receives the
                // new result.
                activeCache[key] = new CacheItem(item.ValueTask, cacheSettings.WarmDuration,
                    cacheSettings.AliveDuration);
            }
        }

        private async Task CollectDeadEntriesInLoop()
        {
            var ct = disposingCts.Token;
            while (!ct.IsCancellationRequested)
            {
                // Dispose cancels the token, which ends this delay as canceled and stops the loop.
                await delayProvider.Delay(cacheSettings.CollectionInterval, ct).ConfigureAwait(false);

                CollectDeadEntries();
            }
        }

        private void CollectDeadEntries()
        {
            // ConcurrentDictionary allows removal while it is being enumerated.
            foreach (var kvp in activeCache)
            {
                var key = kvp.Key;
                var item = kvp.Value;

                if (!item.IsAlive)
                {
                    activeCache.TryRemove(key, out item);
                }
            }

            Interlocked.Exchange(ref activeCacheDirtySize, activeCache.Count);
        }

        private void Trim(double fraction)
        {
            // Only one trim runs at a time. A caller that finds one running skips trimming and
            // still writes its entry.
            if (Interlocked.CompareExchange(ref trimmingState, 1, 0) != 0)
            {
                return;
            }

            foreach (var kvp in activeCache)
            {
                var key = kvp.Key;

                // Each entry is removed with probability fraction: with 10,000 entries and 0.2,
                // about 2,000 are removed.
                if (ThreadSafeRandom.NextDouble() >= fraction)
                {
                    continue;
                } 
                activeCache.TryRemove(key, out var _);
                }
            

            Interlocked.Exchange(ref activeCacheDirtySize, activeCache.Count);
            Interlocked.Exchange(ref trimmingState, 0);
        }

        private readonly struct CacheItem
        {
            private readonly DateTime warmDue;
            private readonly DateTime aliveDue;

            public readonly Task<TValue> ValueTask;

            public CacheItem(Task<TValue> valueTask, TimeSpan warmDuration, TimeSpan aliveDuration)
            {
                ValueTask = valueTask;
                // Alive time counts from the end of the warm period. For example, warm 1 minute
                // and alive 10 minutes give a value that is warm until 1 minute and servable until
                // 11 minutes after it was stored.
                warmDue = DateTime.UtcNow + warmDuration;
                aliveDue = warmDue + aliveDuration;
            }

            public bool IsWarm => DateTime.UtcNow < warmDue;

            public bool IsAlive => DateTime.UtcNow < aliveDue;
        }
    }
}
