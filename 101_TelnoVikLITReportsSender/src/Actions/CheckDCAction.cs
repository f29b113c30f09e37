/*
 * Check action that passes requestLog true to CheckDCActionBase. Checking therefore also receives
 * new documents and records a click metrics event before the check runs.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>
    /// The only difference from CheckDCWithoutDeliveryAction is its texts and the true requestLog
    /// flag.
    /// </summary>
    internal class CheckDCAction : CheckDCActionBase
    {
        /// <summary>
        /// The fourth base argument is requestLog; here it is true.
        /// </summary>
        public CheckDCAction(ReportSenderCore reportSenderCore, IReportsSenderSettingsProvider reportsSenderSettingsProvider,
            DCListDataProvider dataProvider, LeftPanelPagesSwitcher leftPanelPagesSwitcher, DCType dcType,
            IFnsReportTypeDetector fnsReportTypeDetector, IRequestDocflowsMetricsSender metricsSender,
            MainForm mainForm, IEmbargoDetector embargoDetector)
            : base("Проверить (с получением новых документов)", "Проверить", "Проверка выделенных документов и получение новостей",
                true, reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, dcType,
                fnsReportTypeDetector, metricsSender, mainForm, embargoDetector)
        {
        }
    }
}
