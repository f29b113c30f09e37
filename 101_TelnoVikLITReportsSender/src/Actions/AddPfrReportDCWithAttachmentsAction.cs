/*
 * Toolbar action, shown with image index 13, that adds PFR information with attachments. Running
 * it opens the PFR add form through AddPfrReportDCHelper with no preselected files, and the
 * created report is then selected.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AddPfrReportDCWithAttachmentsAction : MainFormAction
    {
        public AddPfrReportDCWithAttachmentsAction(MainForm mainForm, ReportSenderCore reportSenderCore, LeftPanelPagesSwitcher leftPanelPagesSwitcher,
            IPfrBunchDescriptorFactory pfrBunchDescriptorFactory, IPfrBunchesValidator pfrBunchesValidator, IEmbargoDetector embargoDetector, IAddedFilesRemover addedFilesRemover)
            : base("Добавить с приложениями", "Добавить с приложениями", "Добавить сведения ПФР с приложениями", true, embargoDetector, DCType.PFRReport)
        {
            // The helper is built once in the constructor and reused on every execution.
            addPfrReportDCHelper = new AddPfrReportDCHelper(mainForm, reportSenderCore, leftPanelPagesSwitcher, pfrBunchDescriptorFactory, pfrBunchesValidator, addedFilesRemover);
        }

        public override int ImageIndex => 13;

        protected override void ExecuteInternal()
        {
            // The empty array opens the form with no files; false means the created DC is selected
            // after adding.
            addPfrReportDCHelper.Add(new string[0], false);
        }

        private readonly AddPfrReportDCHelper addPfrReportDCHelper;
    }
}
