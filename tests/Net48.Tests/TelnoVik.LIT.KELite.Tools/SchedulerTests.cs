/*
 * Runs a Scheduler whose job records its start time and waits up to 1 s on its cancellation token,
 * counting the waits that the token ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using log4net;
using TelnoVik.LIT.KELite.Tools.Schedulers;
using Xunit;

namespace Tests.KELiteTools
{
    public class SchedulerTests
    {
        [Fact]
        public void Fires_after_the_launch_delay_repeats_and_cancels_an_attempt_on_its_timeout()
        {
            var clock = Stopwatch.StartNew();
            var starts = new List<long>();
            var cancelledAttempts = 0;
            var scheduler = new Scheduler("test", token =>
                {
                    lock (starts) starts.Add(clock.ElapsedMilliseconds);
                    if (token.WaitHandle.WaitOne(1000)) Interlocked.Increment(ref cancelledAttempts);
                },
                TimeSpan.FromMilliseconds(300), TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(100), LogManager.GetLogger("test"));

            scheduler.Start();
            // The test waits up to 5 s for two starts before stopping.
            SpinWait.SpinUntil(() => { lock (starts) return starts.Count >= 2; }, 5000);
            scheduler.Stop();
            int countAfterStop;
            lock (starts) countAfterStop = starts.Count;
            // The count is taken at Stop and compared after a further 500 ms, which proves no
            // attempt starts after Stop.
            Thread.Sleep(500);

            lock (starts)
            {
                Assert.True(starts.Count >= 2);
                // The 300 ms launch delay is checked with 10 ms of slack.
                Assert.True(starts[0] >= 290, "first attempt at " + starts[0] + " ms");
                // A gap under 900 ms is shorter than the job's 1000 ms wait, so the first attempt
                // must have been cut short by its token.
                Assert.True(starts[1] - starts[0] < 900, "second attempt " + (starts[1] - starts[0]) + " ms later");
                Assert.Equal(countAfterStop, starts.Count);
            }
            Assert.True(cancelledAttempts >= 1);
        }
    }
}
