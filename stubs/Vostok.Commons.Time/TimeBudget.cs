// Stand-in for Vostok.Commons.Time (not served by any registry): a time allowance measured from its start.
using System;
using System.Diagnostics;

namespace Vostok.Commons.Time
{
    public class TimeBudget
    {
        private readonly Stopwatch watch;

        private TimeBudget(TimeSpan total)
        {
            if (total < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(total), $"Time budget must not be negative, but was {total}.");
            Total = total;
            watch = Stopwatch.StartNew();
        }

        public static TimeBudget StartNew(TimeSpan total) => new TimeBudget(total);

        public TimeSpan Total { get; }

        public TimeSpan Elapsed => watch.Elapsed;

        public TimeSpan Remaining
        {
            get
            {
                var remaining = Total - watch.Elapsed;
                return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
            }
        }

        public bool HasExpired => Remaining <= TimeSpan.Zero;

        public override string ToString() => $"{Remaining} of {Total} left";
    }
}
