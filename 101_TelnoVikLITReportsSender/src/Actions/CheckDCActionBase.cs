/*
 * Shared toolbar action that checks the selected document circulations of one DC type.
 * ExecuteInternal resolves the selected descriptors to DCs and selects them in the left panel. For
 * FNS reports it may ask the user to confirm checking NDS 2015 or later reports. It then
 * optionally sends a metrics event and calls ReportSenderCore.Check with requestLog. Enabled state
 * combines the base rules, each descriptor's CanCheck, and whether work with the DC type is
 * enabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.FeatureNotificationForms;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal abstract class CheckDCActionBase : MainFormAction
    {
        protected CheckDCActionBase(string text, string shortText, string toolTip, bool requestLog,
            ReportSenderCore reportSenderCore, IReportsSenderSettingsProvider reportsSenderSettingsProvider,
            DCListDataProvider dataProvider, LeftPanelPagesSwitcher leftPanelPagesSwitcher, DCType dcType,
            IFnsReportTypeDetector fnsReportTypeDetector, IRequestDocflowsMetricsSender metricsSender,
            MainForm mainForm, IEmbargoDetector embargoDetector)
            : base(text, shortText, toolTip, true, embargoDetector, dcType)
        {
            this.reportSenderCore = reportSenderCore;
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider;
            this.dataProvider = dataProvider;
            this.leftPanelPagesSwitcher = leftPanelPagesSwitcher;
            this.dcType = dcType;
            this.fnsReportTypeDetector = fnsReportTypeDetector;
            this.metricsSender = metricsSender;
            this.mainForm = mainForm;
            this.requestLog = requestLog;
        }

        public override int ImageIndex => 2;

        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // The base state is computed first; the type check can only switch the action off,
            // never on.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            // A disabled-type explanation takes priority; when it is null, the base tooltip is
            // used.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            var descriptors = dataProvider.GetDCDescriptors();
            var dcs = reportSenderCore.FindDCs(descriptors).ToArray();
            // Selection happens before the NDS prompt, so the DCs stay selected even if the user
            // declines.
            leftPanelPagesSwitcher.SelectActiveDCs(descriptors);
            if(dcType == DCType.FnsReport && !Nds2015CheckApproved(dcs))
                return;
            // The metrics event is sent only when requestLog is set, tagged with the left panel
            // name from the main form's view settings.
            if(requestLog) metricsSender.SubmitClickCheckAndReceiveButtonEvent(mainForm.GetSettingsFromView().LeftPanelSelectedName);
            reportSenderCore.Check(dcType, dcs, requestLog);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // Passes CanCheck as the per-descriptor condition to the base IsEnabled overload.
            return IsEnabled(dcs, dc => dc.CanCheck);
        }

        /// <summary>
        /// Returns true without prompting when the notification is switched off or no FNS report is
        /// NDS 2015 or later. Otherwise only OK confirms. Confirming with the hide option checked
        /// turns the notification off and saves it, so later checks skip the prompt. Declining
        /// leaves the setting unchanged.
        /// </summary>
        private bool Nds2015CheckApproved(DC[] dcs)
        {
            if(!reportsSenderSettingsProvider.Load().ShowNdsCheckNotification || !ContainsNds2015(dcs))
                return true;
            using(var notification = new Nds2015NotificationForm())
            {
                var confirmed = notification.ShowDialog() == DialogResult.OK;
                if(confirmed && notification.HideNotificationForm)
                {
                    reportsSenderSettingsProvider.Settings.ShowNdsCheckNotification = false;
                    reportsSenderSettingsProvider.Save();
                }
                return confirmed;
            }
        }

        private bool ContainsNds2015(DC[] dcs)
        {
            // Only DCs implementing IFnsReportDC are considered; other DCs never trigger the
            // prompt.
            return dcs
                .OfType<IFnsReportDC>()
                .Any(fnsReportDc => fnsReportTypeDetector.IsNds2015_OrHigher(fnsReportDc));
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly DCListDataProvider dataProvider;
        private readonly LeftPanelPagesSwitcher leftPanelPagesSwitcher;
        private readonly DCType dcType;
        private readonly IFnsReportTypeDetector fnsReportTypeDetector;
        private readonly IRequestDocflowsMetricsSender metricsSender;
        private readonly MainForm mainForm;
        private readonly bool requestLog;
    }
}
