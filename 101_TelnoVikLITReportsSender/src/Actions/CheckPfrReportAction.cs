/*
 * Toolbar action for PFR report bunches that sends the selected bunches for a check on a server.
 * On first use it asks the user to confirm in a message box and saves that the warning was shown,
 * so later runs skip it. It then reads the selected descriptors from the list data provider and
 * resolves only the checkable ones to circulations through the core. It marks every selected
 * descriptor as active in the left panel and passes the resolved ones to the core's PFR check.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using TelnoVik.LIT.ReportsSender.Settings;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class CheckPfrReportAction : MainFormAction
    {
        public CheckPfrReportAction(
            ReportSenderCore reportSenderCore,
            DCListDataProvider dataProvider,
            LeftPanelPagesSwitcher leftPanelPagesSwitcher,
            IReportsSenderSettingsProvider settingsProvider,
            IEmbargoDetector embargoDetector)
            : base("Проверить",
                   "Проверить",
                   "Проверка выделенных пачек",
                   true,
                   embargoDetector,
                   DCType.ReportPfr)
        {
            this.reportSenderCore = reportSenderCore;
            this.dataProvider = dataProvider;
            this.leftPanelPagesSwitcher = leftPanelPagesSwitcher;
            this.settingsProvider = settingsProvider;
        }

        public override int ImageIndex
        {
            get { return 2; }
        }

        protected override void ExecuteInternal()
        {
            var checkBunchesSettings = settingsProvider.Settings.CheckBunchesSettings;
            // Cancel returns before the flag is set, so the warning appears again on the next run.
            // The flag is saved right after OK so that it is kept across restarts.
            if(!checkBunchesSettings.WasServerChecksWarningEverShown)
            {
                if(MessageBox.Show("Ваши пачки будут проверены на защищенном \nсервере «Контур-Экстерн».", "Проверка пачек", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                    return;
                checkBunchesSettings.WasServerChecksWarningEverShown = true;
                settingsProvider.Save();
            }

            var dcDescriptors = dataProvider.GetDCDescriptors();
            // ToArray runs the lookup once, before the panel selection changes. Only descriptors
            // with CanCheck are resolved here, while SelectActiveDCs below receives every selected
            // descriptor.
            var dcs = reportSenderCore.FindDCs(dcDescriptors.Where(dc => dc.CanCheck)).ToArray();
            leftPanelPagesSwitcher.SelectActiveDCs(dcDescriptors);
            reportSenderCore.CheckPfr(dcs);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // One checkable descriptor is enough to enable the action; an empty selection gives
            // false.
            return dcs.Any(dc => dc.CanCheck);
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dataProvider;
        private readonly LeftPanelPagesSwitcher leftPanelPagesSwitcher;
        private readonly IReportsSenderSettingsProvider settingsProvider;
    }
}
