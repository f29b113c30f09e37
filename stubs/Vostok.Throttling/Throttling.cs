// Stand-in for Vostok.Throttling (not served by any registry): limits how many calls run at once. A call takes a
// slot if one is free, else waits in a bounded queue until a slot frees or its deadline passes; per-property and
// custom quotas may reject it. The result holds the slot until it is disposed.
using System.Diagnostics;
using Vostok.Throttling.Config;
using Vostok.Throttling.Quotas;

namespace Vostok.Throttling
{
    public enum ThrottlingStatus
    {
        Passed = 0,
        /// <summary>The same as <see cref="Passed"/> (callers use both names).</summary>
        Pass = Passed,
        RejectedDueToDeadline = 1,
        RejectedDueToQueue = 2,
        RejectedDueToQuota = 3
    }

    public interface IThrottlingResult : IDisposable
    {
        ThrottlingStatus Status { get; }
        TimeSpan WaitTime { get; }
        string RejectionReason { get; }
    }

    public class ThrottlingProvider
    {
        private readonly ThrottlingConfiguration configuration;
        private readonly object sync = new();
        private readonly LinkedList<Waiter> queue = new();
        private readonly Dictionary<(string property, string value), int> consumedByProperty = new();
        private int consumed;

        public ThrottlingProvider(ThrottlingConfiguration configuration)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        /// <summary>Calls holding a slot now.</summary>
        public int CurrentParallelism
        {
            get
            {
                lock (sync)
                    return consumed;
            }
        }

        /// <summary>Calls waiting for a slot now.</summary>
        public int CurrentQueueSize
        {
            get
            {
                lock (sync)
                    return queue.Count;
            }
        }

        public async Task<IThrottlingResult> ThrottleAsync(IReadOnlyDictionary<string, string> properties, TimeSpan? deadline)
        {
            properties ??= new Dictionary<string, string>();
            var essentials = configuration.Essentials() ?? new ThrottlingEssentials();
            if (!essentials.Enabled)
                return new Result(this, ThrottlingStatus.Passed, TimeSpan.Zero, null, null);

            var watch = Stopwatch.StartNew();
            var capacity = Math.Max(1, essentials.CapacityLimit ?? essentials.CapacityLimitPerCore * Environment.ProcessorCount);

            var quotaRejection = CheckQuotas(properties, capacity);
            if (quotaRejection != null)
                return new Result(this, ThrottlingStatus.RejectedDueToQuota, watch.Elapsed, quotaRejection, null);

            Waiter waiter;
            lock (sync)
            {
                if (consumed < capacity && queue.Count == 0)
                    return Acquire(properties, watch.Elapsed);
                if (queue.Count >= essentials.QueueLimit)
                    return new Result(this, ThrottlingStatus.RejectedDueToQueue, watch.Elapsed, $"Queue limit ({essentials.QueueLimit}) is reached.", null);
                waiter = new Waiter();
                waiter.Node = queue.AddLast(waiter);
            }

            if (deadline.HasValue)
            {
                var remaining = deadline.Value - watch.Elapsed;
                var finished = await Task.WhenAny(waiter.Signal.Task, Task.Delay(remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero)).ConfigureAwait(false);
                if (finished != waiter.Signal.Task)
                {
                    lock (sync)
                    {
                        if (!waiter.Signal.Task.IsCompleted)
                        {
                            queue.Remove(waiter.Node);
                            waiter.Signal.TrySetResult(false);
                            return new Result(this, ThrottlingStatus.RejectedDueToDeadline, watch.Elapsed, $"Deadline ({deadline}) expired while waiting in queue.", null);
                        }
                    }
                }
            }

            await waiter.Signal.Task.ConfigureAwait(false);
            lock (sync)
                return Acquire(properties, watch.Elapsed, alreadyCounted: true);
        }

        private string CheckQuotas(IReadOnlyDictionary<string, string> properties, int capacity)
        {
            lock (sync)
            {
                foreach (var pair in configuration.PropertyQuotas)
                {
                    if (!properties.TryGetValue(pair.Key, out var value))
                        continue;
                    var options = pair.Value();
                    if (options?.MaxConsumption == null)
                        continue;
                    consumedByProperty.TryGetValue((pair.Key, value), out var used);
                    if (used >= options.MaxConsumption.Value)
                        return $"Quota for property '{pair.Key}' = '{value}' is exhausted ({used} of {options.MaxConsumption}).";
                }
            }
            foreach (var quota in configuration.CustomQuotas)
            {
                var rejection = quota.Check(properties, CurrentParallelism, capacity);
                if (rejection != null)
                    return rejection;
            }
            return null;
        }

        // Called under the lock. A waiter woken by Release already had its slot counted for it.
        private Result Acquire(IReadOnlyDictionary<string, string> properties, TimeSpan waitTime, bool alreadyCounted = false)
        {
            if (!alreadyCounted)
                consumed++;
            var held = new List<(string, string)>();
            foreach (var key in configuration.PropertyQuotas.Keys)
            {
                if (!properties.TryGetValue(key, out var value))
                    continue;
                consumedByProperty.TryGetValue((key, value), out var used);
                consumedByProperty[(key, value)] = used + 1;
                held.Add((key, value));
            }
            return new Result(this, ThrottlingStatus.Passed, waitTime, null, held);
        }

        private void Release(List<(string property, string value)> held)
        {
            lock (sync)
            {
                foreach (var key in held)
                    if (consumedByProperty.TryGetValue(key, out var used))
                    {
                        if (used <= 1)
                            consumedByProperty.Remove(key);
                        else
                            consumedByProperty[key] = used - 1;
                    }

                // The freed slot passes straight to the first waiter, so a newcomer can't overtake the queue.
                while (queue.First != null)
                {
                    var next = queue.First.Value;
                    queue.RemoveFirst();
                    if (next.Signal.TrySetResult(true))
                        return;
                }
                consumed--;
            }
        }

        private sealed class Waiter
        {
            public LinkedListNode<Waiter> Node;
            public TaskCompletionSource<bool> Signal { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private sealed class Result(ThrottlingProvider provider, ThrottlingStatus status, TimeSpan waitTime, string rejectionReason, List<(string, string)> held) : IThrottlingResult
        {
            private int disposed;

            public ThrottlingStatus Status { get; } = status;
            public TimeSpan WaitTime { get; } = waitTime;
            public string RejectionReason { get; } = rejectionReason;

            public void Dispose()
            {
                if (held != null && Interlocked.Exchange(ref disposed, 1) == 0)
                    provider.Release(held);
            }

            public override string ToString() => RejectionReason == null ? $"{Status} after {WaitTime}" : $"{Status} after {WaitTime}: {RejectionReason}";
        }
    }
}

namespace Vostok.Throttling.Config
{
    public class ThrottlingEssentials
    {
        public bool Enabled { get; set; } = true;

        /// <summary>Calls allowed at once; when null, <see cref="CapacityLimitPerCore"/> times the processor count.</summary>
        public int? CapacityLimit { get; set; }

        public int CapacityLimitPerCore { get; set; } = 1;

        /// <summary>Calls allowed to wait for a slot.</summary>
        public int QueueLimit { get; set; } = 100;
    }

    public class PropertyQuotaOptions
    {
        /// <summary>Calls with one value of the property allowed at once (null: no limit).</summary>
        public int? MaxConsumption { get; set; }
    }

    public class ThrottlingConfiguration
    {
        public ThrottlingConfiguration(
            Func<ThrottlingEssentials> essentials,
            IReadOnlyDictionary<string, Func<PropertyQuotaOptions>> propertyQuotas,
            IReadOnlyList<IThrottlingQuota> customQuotas)
        {
            Essentials = essentials ?? throw new ArgumentNullException(nameof(essentials));
            PropertyQuotas = propertyQuotas ?? new Dictionary<string, Func<PropertyQuotaOptions>>();
            CustomQuotas = customQuotas ?? new List<IThrottlingQuota>();
        }

        public Func<ThrottlingEssentials> Essentials { get; }
        public IReadOnlyDictionary<string, Func<PropertyQuotaOptions>> PropertyQuotas { get; }
        public IReadOnlyList<IThrottlingQuota> CustomQuotas { get; }
    }
}

namespace Vostok.Throttling.Quotas
{
    public interface IThrottlingQuota
    {
        /// <summary>Returns why the call is refused, or null to let it through.</summary>
        string Check(IReadOnlyDictionary<string, string> properties, int currentParallelism, int capacity);
    }
}
