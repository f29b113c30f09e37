/*
 * Starts background automatic processing for the FnsIon and Fns document circulation types. Each
 * type is gated by its own core settings section checked against the licence. Initialize reads
 * both enabled flags and stops everything if either is enabled while embargo mode is on. Otherwise
 * it runs a fresh AutoProcessingCore for each enabled type. Each core gets its settings section
 * and whether documents-request automation covers that type. It also gets a task factory built
 * from the shared job queue editor, warrant detector and execution controller, and a callback that
 * invokes getNews for that type.
 */
using System;
using System.Linq;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoFns;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Tools.Warrant;
using TelnoVik.LIT.ReportsSender.Automation.Settings;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    internal class AutoProcessingInitializer
    {
        /// <summary>
        /// Logger name; every message from this class is written under it.
        /// </summary>
        private const string label = "AutoProcessing";

        public AutoProcessingInitializer([NotNull] ILicenceInfo licenceInfo,
                                         IJobQueueEditor jobQueueEditor,
                                         Action<DCType> getNews,
                                         [NotNull] Action<string> annotateOperation,
                                         IWarrantTypeDetector warrantTypeDetector,
                                         IEmbargoDetector embargoDetector,
                                         IAutomationSettingsProvider automationSettingsProvider,
                                         IJobExecutionController jobExecutionController
            )
        {
            this.licenceInfo = licenceInfo;
            this.jobQueueEditor = jobQueueEditor;
            this.getNews = getNews;
            this.annotateOperation = annotateOperation;
            this.warrantTypeDetector = warrantTypeDetector;
            this.embargoDetector = embargoDetector;
            this.automationSettingsProvider = automationSettingsProvider;
            this.jobExecutionController = jobExecutionController;
            // The core settings are taken from the singleton provider once, here, and both auto
            // sections are wrapped from that same object.
            coreSettings = KELiteCoreSettingsProvider.Instance.Settings;
            autoIonCoreSettings = new AutoIonCoreSettings(coreSettings.AutoIon);
            autoFnsCoreSettings = new AutoFnsCoreSettings(coreSettings.AutoFns);
        }

        /// <summary>
        /// Nothing here records an earlier run, so each call creates and runs new cores for every
        /// enabled type.
        /// </summary>
        public void Initialize()
        {
            var autoIonEnabled = autoIonCoreSettings.IsEnabled(licenceInfo);
            var autoFnsEnabled = autoFnsCoreSettings.IsEnabled(licenceInfo);
            var isEmbargo = embargoDetector.InEmbargoMode;
            // The embargo check only matters when at least one mode is enabled; with both disabled
            // nothing is logged and both branches below are skipped anyway.
            if ((autoIonEnabled || autoFnsEnabled) && isEmbargo)
            {
                log.Info("Автопроцессинг не запущен из-за dbEmbargo");
                return;
            }
            // AutoIon and AutoFns are independent: either, both or neither may start.
            if (autoIonEnabled)
            {
                LogAction("Инициализация и запуск АвтоИОН");
                var core = new AutoProcessingCore();

                // The third argument is true only when documents-request automation is on and its
                // DCTypes list includes FnsIon.
                core.Run("АвтоИОН",
                         autoIonCoreSettings,
                         IsDocumentsRequestAutomationTurnedONFor(DCType.FnsIon),
                         new FnsIonAutoLoadTaskFactory(jobQueueEditor, warrantTypeDetector, jobExecutionController),
                         () => getNews(DCType.FnsIon));
            }
            if (autoFnsEnabled)
            {
                LogAction("Инициализация и запуск АвтоФНС");
                var core = new AutoProcessingCore();

                // Unlike the FnsIon factory, this one also receives the raw AutoFns section of the
                // core settings.
                core.Run("АвтоФНС",
                         autoFnsCoreSettings,
                         IsDocumentsRequestAutomationTurnedONFor(DCType.Fns),
                         new FnsAutoLoadTaskFactory(coreSettings.AutoFns, jobQueueEditor, warrantTypeDetector, jobExecutionController),
                         () => getNews(DCType.Fns));
            }
        }

        /// <summary>
        /// Reports a step both to the caller's operation annotation callback and to the log.
        /// </summary>
        private void LogAction(string text)
        {
            annotateOperation(text);
            log.Info(text);
        }

        /// <summary>
        /// Read from the provider on each call, so the current automation settings are used.
        /// Example: IsON true with DCTypes [Fns] gives true for Fns and false for FnsIon; IsON
        /// false gives false for every type.
        /// </summary>
        private bool IsDocumentsRequestAutomationTurnedONFor(DCType dcType)
        {
            var automationSettings = automationSettingsProvider.Settings.DocumentsRequest;
            return automationSettings.IsON && automationSettings.DCTypes.Contains(dcType);
        }

#region fields

        [NotNull]
        private static readonly ILog log = LogManager.GetLogger(label);

        [NotNull]
        private readonly IKELiteCoreSettings coreSettings;

        [NotNull]
        private readonly IAutoCoreSettings autoIonCoreSettings;

        [NotNull]
        private readonly IAutoCoreSettings autoFnsCoreSettings;

        [NotNull]
        private readonly ILicenceInfo licenceInfo;

        private readonly IJobQueueEditor jobQueueEditor;
        private readonly Action<DCType> getNews;
        [NotNull]
        private readonly Action<string> annotateOperation;

        private readonly IWarrantTypeDetector warrantTypeDetector;
        private readonly IEmbargoDetector embargoDetector;
        private readonly IAutomationSettingsProvider automationSettingsProvider;
        private readonly IJobExecutionController jobExecutionController;

#endregion
    }
}
