/*
 * Menu action that runs automatic archiving on request. It gives AutoArchiveHelper the Forced
 * mode, so the run goes ahead even when automatic archiving is turned off in settings, and an
 * empty result is reported to the user. The base action is tied to the circulation types whose
 * presentation allows archiving, as gathered by GetDCTypes.
 */
using System.Linq;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AutoArchiveAction : MainFormAction
    {
        private readonly AutoArchiveHelper autoArchiveHelper;

        public AutoArchiveAction(IReportsSenderSettingsProvider reportsSenderSettingsProvider, ReportSenderCore reportSenderCore,
                                 LeftPanelPagesSwitcher leftPanelPagesSwitcher,
                                 IDCPresentationFactory dcPresentationFactory, IEmbargoDetector embargoDetector, IDCTypesPermissions dcTypesPermissions)
            : base("Запустить автоархивацию", "Автоматическая архивация старых завершенных отчетов", false, embargoDetector, GetDCTypes(dcPresentationFactory))
        {
            autoArchiveHelper = new AutoArchiveHelper(reportsSenderSettingsProvider,
                                                      reportSenderCore, leftPanelPagesSwitcher, dcPresentationFactory, dcTypesPermissions);
        }

        protected override void ExecuteInternal()
        {
            autoArchiveHelper.DoArchive(AutoArchiveDialog.Mode.Forced);
        }

        /// <summary>
        /// Example: if three presentations exist and only two allow archiving, the array holds
        /// those two types.
        /// </summary>
        private static DCType[] GetDCTypes(IDCPresentationFactory dcPresentationFactory)
        {
            return dcPresentationFactory.GetAll().Where(presentation => presentation.ArchivationEnabled).Select(presentation => presentation.DCType).ToArray();
        }
    }
}
