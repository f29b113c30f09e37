/*
 * Runs DCAdjustmentsUpdater.TryUpdate on a scheduler created by the scheduler factory. Start
 * creates the scheduler at most once, using the launch delay and attempt timeout from settings,
 * and passes the scheduler's cancellation token through to the updater. Stop stops the scheduler
 * and drops it, so a later Start builds a new one.
 */
using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Tools.Schedulers;
using TelnoVik.LIT.ReportsSender.Automation.Settings;
using TelnoVik.LIT.ReportsSender.Automation.Tools;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class DСAdjustmentsUpdateAutomation : IDCAdjustmentsUpdateAutomation
    {
        public DСAdjustmentsUpdateAutomation([NotNull] ISchedulerFactory schedulerFactory,
                                             [NotNull] IDCAdjustmentsUpdater settingUpdater,
                                             [NotNull] ILog log)
        {
            this.schedulerFactory = schedulerFactory ?? throw new System.ArgumentNullException(nameof(schedulerFactory));
            adjustmentsUpdater = settingUpdater ?? throw new System.ArgumentNullException(nameof(settingUpdater));
            this.log = log ?? throw new System.ArgumentNullException(nameof(log));
        }

        public void Start(DCAdjustmentsUpdateAutomationSettings settings)
        {
            if (settings == null)
                throw new System.ArgumentNullException(nameof(settings));

            try
            {
                log.Debug("Starting");
                // Checked again under the lock: if a scheduler already exists, a repeated Start is
                // ignored, along with any new settings it carries.
                if (scheduler == null)
                    lock (this)
                    {
                        if (scheduler == null)
                        {
                            scheduler = schedulerFactory.StartNew(
                                "DCAdjustmentsUpdateAutomationScheduler",
                                settings.LaunchDelayInMinutes,
                                settings.AttemptTimeoutInMinutes,
                                token => { adjustmentsUpdater.TryUpdate(token); },
                                log);
                        }
                    }
            }
            finally
            {
                // Logged even when the scheduler already existed or StartNew threw.
                log.Debug("Started");
            }
        }

        public void Stop()
        {
            try
            {
                log.Debug("Stop");
                // The null-conditional lets Stop run when Start was never called, and clearing the
                // field allows the next Start to create a fresh scheduler.
                scheduler?.Stop();
                scheduler = null;
            }
            finally
            {
                log.Debug("Stopped");
            }
        }

        private IScheduler scheduler;
        private readonly ISchedulerFactory schedulerFactory;
        private readonly IDCAdjustmentsUpdater adjustmentsUpdater;
        private readonly ILog log;
    }
}
