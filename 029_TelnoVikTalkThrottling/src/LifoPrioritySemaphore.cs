/*
 * Async semaphore whose waiters queue by priority and key and are woken last-in-first-out within a
 * key. currentCount holds free slots when non-negative and minus the number of queued waiters when
 * negative. WaitAsync decrements it and either grants at once or pushes a waiter; Release
 * increments it and wakes one waiter through the thread pool. When the queue is at its limit, a
 * new waiter may displace a queued one of a priority served later, which then completes with
 * false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Throttling
{
    public class LifoPrioritySemaphore<TPriority>
        where TPriority : struct, Enum
    {
        public LifoPrioritySemaphore(int initialCount,
                                     int maxQueueSize,
                                     ThrottlingCounter statistic)
        {
            if (initialCount < 0)
                throw new ArgumentOutOfRangeException(nameof(initialCount), $"Initial count must not be negative, but was '{initialCount}'.");
            currentCount = initialCount;
            _maxQueueSize = maxQueueSize;
            waiters = new PriorityConcurrentStack<TPriority, TaskCompletionSource<bool>>(statistic);
            signalWaiterCallback = waiter => ((TaskCompletionSource<bool>)waiter!).TrySetResult(true);
            signalDeferredWaiterCallback = _ => SignalDeferredWaiter();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Task<bool> WaitAsync(TPriority priority,
                                    string key)
        {
            var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // Example: initialCount 2 and maxQueueSize 3: two calls take slots (count 1, then 0),
            // three queue (-1 to -3), and the sixth sees -3 <= -3 and can only swap out a queued
            // waiter, leaving the count unchanged.
            if (currentCount <= -_maxQueueSize)
            {
                if (waiters.TryExchange(waiter, priority, key, out var existsWaiter))
                {
                    existsWaiter.SetResult(false);
                    return waiter.Task;
                }

                return CompletedFalse;
            }

            var decremented = Interlocked.Decrement(ref currentCount);
            if (decremented >= 0)
                return CompletedTrue;

            // The decrement comes before the push, so a Release can see this waiter's negative
            // count before the waiter is in the stack.
            waiters.Push(waiter, priority, key);

            return waiter.Task;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Release()
        {
            var incremented = Interlocked.Increment(ref currentCount);
            var priorCount = incremented - 1;
            // A negative prior count means a queued waiter takes over the freed slot instead of
            // the count rising above zero.
            if (priorCount < 0)
                SignalWaiter();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void SignalWaiter()
        {
            // If the waiter is not pushed yet, a thread-pool item spins until it appears; either
            // way the waiter completes off the releasing thread.
            if (waiters.TryPop(out var waiter))
                ThreadPool.UnsafeQueueUserWorkItem(signalWaiterCallback, waiter);
            else
                ThreadPool.UnsafeQueueUserWorkItem(signalDeferredWaiterCallback, null);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void SignalDeferredWaiter()
        {
            var wait = new SpinWait();
            TaskCompletionSource<bool>? waiter;
            while (!waiters.TryPop(out waiter))
                wait.SpinOnce();
            waiter.TrySetResult(true);
        }

        private volatile int currentCount;

        private readonly WaitCallback signalDeferredWaiterCallback;
        private readonly WaitCallback signalWaiterCallback;
        private readonly PriorityConcurrentStack<TPriority, TaskCompletionSource<bool>> waiters;

        private static readonly Task<bool> CompletedTrue = Task.FromResult(true);
        private static readonly Task<bool> CompletedFalse = Task.FromResult(false);
        private readonly int _maxQueueSize;
    }
}
