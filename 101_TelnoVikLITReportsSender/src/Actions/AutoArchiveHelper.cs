/*
 * Runs automatic archiving of qualifying active circulations. DoArchive wraps the work, so any
 * exception is logged and shown in an error form instead of propagating. A run reads the
 * auto-archive settings and asks AutoArchiveFiltrator which circulations qualify. It may then let
 * the user review or change the settings in AutoArchiveDialog, and it archives the result through
 * ArchiveHelper with prompts off. Reaching the end of a run clears the first-launch flag and saves
 * the settings.
 */
using System;
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AutoArchiveHelper
    {
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly ArchiveHelper archiveHelper;
        private readonly ReportSenderCore reportSenderCore;
        private readonly IDCTypesPermissions dcTypesPermissions;
        private readonly AutoArchiveFiltrator autoArchiveFiltrator;

        public AutoArchiveHelper(IReportsSenderSettingsProvider reportsSenderSettingsProvider, 
            ReportSenderCore reportSenderCore, 
            LeftPanelPagesSwitcher leftPanelPagesSwitcher, 
            IDCPresentationFactory dcPresentationFactory, 
            [NotNull] IDCTypesPermissions dcTypesPermissions)
        {
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider;
            this.reportSenderCore = reportSenderCore;
            this.dcTypesPermissions = dcTypesPermissions ?? throw new ArgumentNullException(nameof(dcTypesPermissions));
            archiveHelper = new ArchiveHelper(reportSenderCore, leftPanelPagesSwitcher);
            autoArchiveFiltrator = new AutoArchiveFiltrator(dcPresentationFactory);
        }

        public void DoArchive(AutoArchiveDialog.Mode mode)
        {
            try
            {
                DoArchiveInternal(mode);
            }
            catch(Exception ex)
            {
                log.Error("При выполнении автоархивации произошла ошибка", ex);
                ErrorInfoForm.ShowException("При выполнении автоархивации произошла ошибка", ex, Form.ActiveForm);
            }
        }

        private void DoArchiveInternal(AutoArchiveDialog.Mode mode)
        {
            var autoArchiveSetting = reportsSenderSettingsProvider.Settings.AutoArchiveSettings;
            var forced = mode == AutoArchiveDialog.Mode.Forced;

            // Outside Forced mode a disabled setting stops the run silently. Forced runs ignore
            // the Enabled flag.
            if (!autoArchiveSetting.Enabled && !forced)
                return;

            var dcListDescriptor = GetDCListDescriptor(autoArchiveSetting);

            // When nothing qualifies, only a forced run tells the user; any other run just
            // returns.
            if (dcListDescriptor.IsEmpty)
            {
                if (forced)
                {
                    MessageBox.Show("Нет документов для переноса в архив для заданных настроек автоархивирования.", "Автоархивация", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return;
            }

            // The dialog opens when the settings always ask, or when they ask only for unread
            // items and the list contains some.
            if (autoArchiveSetting.ShowDialog || (autoArchiveSetting.ShowDialogIFUnread && dcListDescriptor.HasUnread()))
            {
                var autoArchiveDialog = new AutoArchiveDialog(reportsSenderSettingsProvider, dcListDescriptor, 
                    mode, settings => GetDCListDescriptor(settings), dcTypesPermissions);
                if (autoArchiveDialog.ShowDialog() != DialogResult.OK)
                    return;

                // If the user edited settings, the list computed in the dialog replaces the one
                // found earlier. Cancelling the dialog archives nothing.
                if (autoArchiveDialog.AutoArchiveSettingsUpdated)
                    dcListDescriptor = autoArchiveDialog.DCListDescriptor;
            }
            
            // Passing false turns off ArchiveHelper's unread prompts and first-archive notice.
            // Only archivable, not yet archived items are moved.
            archiveHelper.MoveToArchive(dcListDescriptor.GetAggregatedDCsList(), false);
            // Reached only by a run that got this far, so an early return or a cancelled dialog
            // leaves the flag set.
            if (autoArchiveSetting.IsFirstLaunching)
            {
                autoArchiveSetting.IsFirstLaunching = false;
                reportsSenderSettingsProvider.Save();
            }
        }

        private IDCListDescriptor GetDCListDescriptor(AutoArchiveSettings autoArchiveSetting)
        {
            // Filters the core's active filtered circulations against the given settings. It
            // serves both the first list and the dialog's recalculation.
            return autoArchiveFiltrator.FilterDCsToBeArchived(reportSenderCore.GetActiveFilteredDCs(), autoArchiveSetting);
        }
        
        private static readonly ILog log = LogManager.GetLogger("");
    }
}
