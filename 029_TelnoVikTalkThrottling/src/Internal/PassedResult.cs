/*
 * Result for an admitted request that holds both the per-key execution count token and a semaphore
 * slot. Dispose ends the token and releases the slot; swapping the semaphore field to null with
 * Interlocked.Exchange makes the Release happen at most once, even when Dispose runs twice or
 * concurrently.
 */
using System;
using System.Threading;
using Vostok.Throttling;

namespace TelnoVik.Talk.Throttling.Internal
{
    public class PassedResult<TPriority> : IThrottlingResult
        where TPriority : struct, Enum
    {
        private LifoPrioritySemaphore<TPriority>? semaphore;

        public PassedResult(LifoPrioritySemaphore<TPriority> semaphore,
                            IDisposable progressionToken,
                            TimeSpan waitTime)
        {
            this.semaphore = semaphore;
            _progressionToken = progressionToken;
            WaitTime = waitTime;
        }

        public Vostok.Throttling.ThrottlingStatus Status => Vostok.Throttling.ThrottlingStatus.Passed;

        public string? RejectionReason => null;

        public TimeSpan WaitTime { get; }

        public void Dispose()
        {
            _progressionToken.Dispose();
            Interlocked.Exchange(ref semaphore, null)?.Release();
        }

        private readonly IDisposable _progressionToken;
    }
}
