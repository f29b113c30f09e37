/*
 * Periodically asks KELite to retrieve logs for permitted DC types across all active accounts and
 * then starts job execution. Start creates one scheduler whose callback runs TryRetrieveLogs with
 * the DC types from the settings captured at start; Stop tears it down. Each run narrows the DC
 * types and skips itself on embargo mode, on no types or on no active accounts. Otherwise it asks
 * for a log retrieval per type and calls StartWork once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Tools.Schedulers;
using TelnoVik.LIT.ReportsSender.Automation.Settings;
using TelnoVik.LIT.ReportsSender.Automation.Tools;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class DocumentsRequestAutomation : IDocumentsRequestAutomation
    {
        public DocumentsRequestAutomation(
            [NotNull] ISchedulerFactory schedulerFactory,
            [NotNull] IEmbargoDetector embargoDetector,
            [NotNull] IKELiteCore keLiteCore,
            [NotNull] IDCTypesPermissions dcTypesPermissions,
            [NotNull] IJobExecutionController jobExecutionController,
            [NotNull] ILog log)
        {
            this.schedulerFactory = schedulerFactory ?? throw new ArgumentNullException(nameof(schedulerFactory));
            this.embargoDetector = embargoDetector ?? throw new ArgumentNullException(nameof(embargoDetector));
            this.keLiteCore = keLiteCore ?? throw new ArgumentNullException(nameof(keLiteCore));
            this.dcTypesPermissions = dcTypesPermissions ?? throw new ArgumentNullException(nameof(dcTypesPermissions));
            this.jobExecutionController = jobExecutionController ?? throw new ArgumentNullException(nameof(jobExecutionController));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Start(DocumentsRequestAutomationSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            try
            {
                log.Debug("Starting");
                // Only the first Start after construction or after Stop creates the scheduler; the
                // lambda captures this call's settings.DCTypes and ignores the token the scheduler
                // passes.
                if (scheduler == null)
                    lock (this)
                    {
                        if (scheduler == null)
                        {
                            scheduler = schedulerFactory.StartNew(
                                "DocumentsRequestAutomationScheduler",
                                settings.LaunchDelayInMinutes,
                                settings.AttemptTimeoutInMinutes,
                                token => TryRetrieveLogs(settings.DCTypes),
                                log);
                        }
                    }
            }
            finally
            {
                log.Debug("Started");
            }
        }

        public void Stop()
        {
            try
            {
                log.Debug("Stop");
                // Runs even when Start was never called, and clearing the field lets a later Start
                // build a new scheduler with new settings.
                scheduler?.Stop();
                scheduler = null;
            }
            finally
            {
                log.Debug("Stopped");
            }
        }

        /// <summary>
        /// Catches and logs every exception, so a failing run does not escape into the scheduler
        /// callback.
        /// </summary>
        private void TryRetrieveLogs(IEnumerable<DCType> dcTypesFromSettings)
        {
            try
            {
                RetrieveLogs(GetDCTypes(dcTypesFromSettings));
            }
            catch (Exception e)
            {
                log.Error("Error while trying to start retrieve logs jobs", e);
            }
        }

        /// <summary>
        /// Keeps the permitted types minus Archive, and only those also listed in settings.
        /// Example: permitted {X, Archive, Y} and settings {Y, Archive, Z}: Except gives {X, Y},
        /// then Intersect gives {Y}. Both LINQ set operations drop duplicates, and Archive cannot
        /// pass even if settings name it.
        /// </summary>
        private DCType[] GetDCTypes(IEnumerable<DCType> dcTypesFromSettings)
        {
            return dcTypesPermissions.GetPermittedDCTypes()
                                     .Except(dcTypesToExclude)
                                     .Intersect(dcTypesFromSettings)
                                     .ToArray();
        }

        private void RetrieveLogs(DCType[] dcTypes)
        {
            log.Debug("Trying to start retrieve logs jobs");
            // The checks run in the order embargo, empty type list, no active accounts, and each
            // returns before any retrieval is requested.
            if (embargoDetector.InEmbargoMode)
            {
                log.Debug("Retrieve logs jobs skipped because DB in embargo mode");
                return;
            }

            if (dcTypes.Length == 0)
            {
                log.Debug("Retrieve logs jobs skipped because all dc types are disabled");
                return;
            }

            // The same active-accounts array is reused for every DC type.
            var accounts = keLiteCore.AccountCore.GetActiveAccounts();

            if (accounts.Length == 0)
            {
                log.Debug("Retrieve logs jobs skipped because there are no active accounts");
                return;
            }

            foreach (var dcType in dcTypes)
                keLiteCore.GetDCCore(dcType).RetrieveLog(accounts, true);

            // Called once, after every DC type has been given the accounts.
            jobExecutionController.StartWork();
            log.Debug("Retrieve logs jobs successfully started");
        }

        /// <summary>
        /// Types that are never requested, whatever the permissions or settings say.
        /// </summary>
        private readonly DCType[] dcTypesToExclude = {DCType.Archive};
        private IScheduler scheduler;
        private readonly ISchedulerFactory schedulerFactory;
        private readonly IEmbargoDetector embargoDetector;
        private readonly IKELiteCore keLiteCore;
        private readonly IDCTypesPermissions dcTypesPermissions;
        private readonly IJobExecutionController jobExecutionController;
        private readonly ILog log;
    }
}
