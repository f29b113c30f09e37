/*
 * Start time plus an atomic request count; Create starts the count at zero and Increment returns
 * the new value, the only way the count is read.
 */
using System;
using System.Threading;

namespace TelnoVik.Talk.Throttling.Domain
{
    public class RequestInfo
    {
        public DateTime StartDate { get; private set; }

        public int Increment() =>
            Interlocked.Increment(ref _amount);

        public static RequestInfo Create(DateTime startDate) =>
            new RequestInfo
            {
                _amount = 0,
                StartDate = startDate,
            };

        private int _amount;
    }
}
