/*
 * Rejection result carrying status, wait time and reason; Dispose does nothing because nothing was
 * acquired. Vostok's status is fully qualified because the enclosing namespace's own
 * ThrottlingStatus would otherwise be chosen.
 */
using System;
using Vostok.Throttling;

namespace TelnoVik.Talk.Throttling.Internal
{
    internal class FailedResult : IThrottlingResult
    {
        public FailedResult(Vostok.Throttling.ThrottlingStatus status,
                            TimeSpan waitTime,
                            string rejectionReason)
        {
            Status = status;
            WaitTime = waitTime;
            RejectionReason = rejectionReason;
        }

        public Vostok.Throttling.ThrottlingStatus Status { get; }
        public TimeSpan WaitTime { get; }
        public string RejectionReason { get; }

        public void Dispose()
        {
        }
    }
}
