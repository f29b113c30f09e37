/*
 * Admits work through a LifoPrioritySemaphore with capacityLimit slots and queueLimit waiters, and
 * caps waiters per key. _executionStatistic counts admitted requests still held and also decides
 * which key's waiter wakes first; _queueStatistic counts requests waiting per key. A request
 * resolves synchronously as granted or rejected, or goes to ThrottleWithWaitingAsync, which awaits
 * a slot and then checks the deadline. A passed result keeps the slot and the execution count
 * until disposed.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TelnoVik.Talk.Throttling.Internal;
using Vostok.Throttling;

namespace TelnoVik.Talk.Throttling
{
    public class PriorityThrottlingProvider<TPriority> : IPriorityThrottlingProvider<TPriority>
        where TPriority : struct, Enum
    {
        public PriorityThrottlingProvider(int capacityLimit,
                                          int queueLimit,
                                          int queueByKeyLimit)
        {
            _queueByKeyLimit = queueByKeyLimit;
            _semaphore = new LifoPrioritySemaphore<TPriority>(capacityLimit, queueLimit, _executionStatistic);
        }

        public async Task<IThrottlingResult> ThrottleAsync(TPriority priority, string key, TimeSpan? deadline)
        {
            // Null and empty keys all share one "default" bucket.
            if (string.IsNullOrEmpty(key))
                key = "default";
            return await ThrottleInternalAsync(priority, key, deadline).ConfigureAwait(false);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IThrottlingResult? TryAcquireImmediately(TPriority priority, string key, out Task<bool>? waitTask)
        {
            // Strict greater-than: with a limit of 2 and two requests already waiting, a third may
            // still queue; only with three waiting is the next rejected.
            if (_queueStatistic.GetStat(key) > _queueByKeyLimit)
            {
                waitTask = null;
                return FullQueueResult;
            }

            waitTask = _semaphore.WaitAsync(priority, key);
            if (!waitTask.IsCompleted)
                return null;

            // A synchronously completed false comes from the queue-full path of WaitAsync.
            if (!waitTask.Result)
                return FullQueueResult;

            return new PassedResult<TPriority>(_semaphore, _executionStatistic.CreateProgression(key), TimeSpan.Zero);
        }

        private async Task<IThrottlingResult> ThrottleWithWaitingAsync(Task<bool> waitTask, string key, TimeSpan? deadline)
        {
            var waitStartTime = Watch.Elapsed;
            // Counts this request as waiting for its key until the method returns, covering the
            // await.
            using var queueToken = _queueStatistic.CreateProgression(key);
            var passed = await waitTask.ConfigureAwait(false);
            var waitTime = Watch.Elapsed - waitStartTime;
            if (!passed)
                return new FailedResult(Vostok.Throttling.ThrottlingStatus.RejectedDueToQueue, waitTime, "Wait queue is full.");

            // With a null deadline the lifted comparison is false, so nothing is rejected; on
            // timeout the slot just granted is handed back first.
            if (waitTime >= deadline)
            {
                _semaphore.Release();
                return new FailedResult(Vostok.Throttling.ThrottlingStatus.RejectedDueToDeadline, waitTime, $"Queue wait ({waitTime}) was longer than request deadline ({deadline}).");
            }

            return new PassedResult<TPriority>(_semaphore, _executionStatistic.CreateProgression(key), waitTime);
        }

        private Task<IThrottlingResult> ThrottleInternalAsync(TPriority priority, string key, TimeSpan? deadline)
        {
            var resultOrWaitTask = TryAcquireImmediately(priority, key, out var waitTask);

            if (resultOrWaitTask != null)
                return Task.FromResult(resultOrWaitTask);

            return ThrottleWithWaitingAsync(waitTask!, key, deadline);
        }

        private readonly ThrottlingCounter _executionStatistic = new ThrottlingCounter();
        private readonly int _queueByKeyLimit;
        private readonly LifoPrioritySemaphore<TPriority> _semaphore;
        private readonly ThrottlingCounter _queueStatistic = new ThrottlingCounter();

        /// <summary>
        /// One clock for all providers; only differences between its readings are used.
        /// </summary>
        private static readonly Stopwatch Watch = Stopwatch.StartNew();
        private static readonly IThrottlingResult FullQueueResult = new FailedResult(Vostok.Throttling.ThrottlingStatus.RejectedDueToQueue, TimeSpan.Zero, "Wait queue is full.");
    }
}
