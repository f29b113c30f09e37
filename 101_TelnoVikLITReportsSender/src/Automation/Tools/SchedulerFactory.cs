/*
 * Creates and immediately starts a named Scheduler from minute-based settings, checking that the
 * name, action and log are not null.
 */
using System;
using System.Threading;

using log4net;

using TelnoVik.LIT.KELite.Tools.Schedulers;

namespace TelnoVik.LIT.ReportsSender.Automation.Tools
{
    public class SchedulerFactory : ISchedulerFactory
    {
        public IScheduler StartNew(string schedulerName, short launchDelayInMinutes, short attemptTimeoutInMinutes, Action<CancellationToken> action, ILog log)
        {
            if (schedulerName == null)
                throw new ArgumentNullException(nameof(schedulerName));
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (log == null)
                throw new ArgumentNullException(nameof(log));
            // The attempt timeout fills both TimeSpan parameters after the launch delay. Example:
            // delay 0 and timeout 30 give zero, then 30 minutes twice.
            var scheduler = new Scheduler(schedulerName, action, TimeSpan.FromMinutes(launchDelayInMinutes), TimeSpan.FromMinutes(attemptTimeoutInMinutes), TimeSpan.FromMinutes(attemptTimeoutInMinutes), log);
            scheduler.Start();
            return scheduler;
        }
    }
}
