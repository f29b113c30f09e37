/*
 * Check action that passes requestLog false to CheckDCActionBase. It checks the selected documents
 * without receiving new ones and sends no click metrics event.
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
    /// Shares its short text "Проверить" with CheckDCAction; the two differ in long text, tooltip
    /// and the requestLog flag.
    /// </summary>
    internal class CheckDCWithoutDeliveryAction : CheckDCActionBase
    {
        /// <summary>
        /// The fourth base argument is requestLog; here it is false.
        /// </summary>
        public CheckDCWithoutDeliveryAction(ReportSenderCore reportSenderCore, IReportsSenderSettingsProvider reportsSenderSettingsProvider,
            DCListDataProvider dataProvider, LeftPanelPagesSwitcher leftPanelPagesSwitcher, DCType dcType,
            IFnsReportTypeDetector fnsReportTypeDetector, IRequestDocflowsMetricsSender metricsSender,
            MainForm mainForm, IEmbargoDetector embargoDetector)
            : base("Проверить (без получения новых документов)", "Проверить", "Проверка выделенных документов без получения новостей",
                false, reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, dcType,
                fnsReportTypeDetector, metricsSender, mainForm, embargoDetector)
        {
        }
    }
}
