/*
 * Runs the ShowKewebMassSendingAd updater periodically on a scheduler created from the given
 * settings. Start creates and starts a scheduler on the first call; while it exists, later calls
 * do nothing, even with different settings. Stop stops it and clears the field, so a following
 * Start creates a new scheduler from the settings passed then.
 */
using System;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Tools.Schedulers;
using TelnoVik.LIT.ReportsSender.Automation.Settings;
using TelnoVik.LIT.ReportsSender.Automation.Tools;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class KewebMassSendingAdAdjustmentUpdateAutomation : IKewebMassSendingAdAdjustmentUpdateAutomation
    {
        public KewebMassSendingAdAdjustmentUpdateAutomation([NotNull] ISchedulerFactory schedulerFactory, [NotNull] IKewebMassSendingAdAdjustmentUpdater adjustmentsUpdater, [NotNull] ILog log)
        {
            this.schedulerFactory = schedulerFactory ?? throw new ArgumentNullException(nameof(schedulerFactory));
            this.adjustmentsUpdater = adjustmentsUpdater ?? throw new ArgumentNullException(nameof(adjustmentsUpdater));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Start(KewebMassSendingAdAdjustmentSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            try
            {
                log.Debug("Starting");
                // Double-checked creation: the lock keeps two concurrent Start calls from both
                // creating a scheduler. Each run passes the scheduler's cancellation token on to
                // TryUpdate.
                if (scheduler == null)
                    lock (this)
                        if (scheduler == null)
                            scheduler = schedulerFactory.StartNew("KewebMassSendingAdAdjustmentUpdateAutomationScheduler", settings.LaunchDelayInMinutes, settings.AttemptTimeoutInMinutes, token => { adjustmentsUpdater.TryUpdate(token); }, log);
            }
            finally
            {
                // Logged in finally, so it also appears when scheduler creation throws.
                log.Debug("Started");
            }
        }

        public void Stop()
        {
            try
            {
                log.Debug("Stop");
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
        private readonly IKewebMassSendingAdAdjustmentUpdater adjustmentsUpdater;
        private readonly ILog log;
    }
}
