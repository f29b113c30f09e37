/*
 * Builds an AutomationCore wired with three concrete automations, each driven by a scheduler from
 * the shared scheduler factory. The constructor only stores long-lived dependencies; Create adds
 * the per-call KELite core and job execution controller, which only the documents-request
 * automation uses. The DC adjustments and Keweb mass-sending automations each receive a newly
 * built updater that combines the account utility, the opportunities provider and one settings
 * provider. Every automation and updater logs to the same static "Automation" logger.
 */
using System;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.ReportsSender.Automation.Settings;
using TelnoVik.LIT.ReportsSender.Automation.Tools;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class AutomationCoreFactory : IAutomationCoreFactory
    {
        public AutomationCoreFactory([NotNull] IAutomationSettingsProvider settingsProvider,
                                     [NotNull] ISchedulerFactory schedulerFactory,
                                     [NotNull] IEmbargoDetector embargoDetector,
                                     [NotNull] IDCTypesPermissions dcTypesPermissions,
                                     [NotNull] IAccountUtility accountUtility,
                                     [NotNull] IOpportunitiesProvider opportunitiesProvider,
                                     [NotNull] IKELiteCoreSettingsProvider keLiteCoreSettingsProvider,
                                     [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.schedulerFactory = schedulerFactory ?? throw new ArgumentNullException(nameof(schedulerFactory));
            this.embargoDetector = embargoDetector ?? throw new ArgumentNullException(nameof(embargoDetector));
            this.dcTypesPermissions = dcTypesPermissions ?? throw new ArgumentNullException(nameof(dcTypesPermissions));
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
            this.keLiteCoreSettingsProvider = keLiteCoreSettingsProvider ?? throw new ArgumentNullException(nameof(keLiteCoreSettingsProvider));
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider ?? throw new ArgumentNullException(nameof(reportsSenderSettingsProvider));
        }

        /// <summary>
        /// Each call returns a fresh AutomationCore with fresh automations, so two cores created
        /// from one factory do not share a scheduler field; null arguments are rejected before
        /// anything is built.
        /// </summary>
        public IAutomationCore Create(IKELiteCore keLiteCore, IJobExecutionController jobExecutionController)
        {
            if (keLiteCore == null)
                throw new ArgumentNullException(nameof(keLiteCore));
            if (jobExecutionController == null)
                throw new ArgumentNullException(nameof(jobExecutionController));

            // Argument order matters: AutomationCore expects the documents-request automation,
            // then the DC adjustments one, then the Keweb one.
            return new AutomationCore(settingsProvider, CreateDocumentsRequestAutomation(keLiteCore, jobExecutionController), CreateDCPermissionsSettingUpdateAutomation(), CreateKewebMassSendingAdAdjustmentUpdateAutomation());
        }

        /// <summary>
        /// Builds the DC adjustments update automation, whose updater writes its result through the
        /// KELite core settings provider.
        /// </summary>
        private DСAdjustmentsUpdateAutomation CreateDCPermissionsSettingUpdateAutomation()
        {
            return new DСAdjustmentsUpdateAutomation(schedulerFactory, new DCAdjustmentsUpdater(accountUtility, opportunitiesProvider, keLiteCoreSettingsProvider, log), log);
        }

        /// <summary>
        /// The Keweb updater takes the reports-sender settings provider instead of the KELite core
        /// one used by the DC adjustments updater.
        /// </summary>
        private KewebMassSendingAdAdjustmentUpdateAutomation CreateKewebMassSendingAdAdjustmentUpdateAutomation()
        {
            return new KewebMassSendingAdAdjustmentUpdateAutomation(schedulerFactory, new KewebMassSendingAdAdjustmentUpdater(accountUtility, opportunitiesProvider, reportsSenderSettingsProvider, log), log);
        }

        /// <summary>
        /// Only this automation needs the KELite core and the job execution controller, which is
        /// why Create takes them rather than the constructor.
        /// </summary>
        private DocumentsRequestAutomation CreateDocumentsRequestAutomation(IKELiteCore keLiteCore, IJobExecutionController jobExecutionController)
        {
            return new DocumentsRequestAutomation(schedulerFactory, embargoDetector, keLiteCore, dcTypesPermissions, jobExecutionController, log);
        }

        private readonly IAutomationSettingsProvider settingsProvider;
        private readonly ISchedulerFactory schedulerFactory;
        private readonly IEmbargoDetector embargoDetector;
        private readonly IDCTypesPermissions dcTypesPermissions;
        private readonly IAccountUtility accountUtility;
        private readonly IOpportunitiesProvider opportunitiesProvider;
        private readonly IKELiteCoreSettingsProvider keLiteCoreSettingsProvider;
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        /// <summary>
        /// Static, so every factory instance and every automation it creates share one log4net
        /// logger named Automation.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("Automation");
    }
}
