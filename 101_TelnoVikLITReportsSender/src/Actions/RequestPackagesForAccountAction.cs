/*
 * Requests new documents from the server for one account and one DC type; the account's title is
 * the action's text. Its state follows the base checks plus the DcActionsChecker gate. Execution
 * records a click metric with the selected left panel and the account, then starts retrieval for
 * that account.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Data;
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.Applications;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class RequestPackagesForAccountAction : MainFormAction
    {
        /// <summary>
        /// The account is read for its title while the base is built, so it must not be null.
        /// </summary>
        public RequestPackagesForAccountAction(MainForm mainForm, ReportSenderCore reportSenderCore,
                                               IAccount account, DCType dcType,
                                               IRequestDocflowsMetricsSender metricsSender, IEmbargoDetector embargoDetector)
            : base(account.Title, "Получить новости для выбранного пользователя", true, embargoDetector, dcType)
        {
            this.mainForm = mainForm;
            this.reportSenderCore = reportSenderCore;
            this.account = account;
            this.dcType = dcType;
            this.metricsSender = metricsSender;
        }

        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // Disabled as well whenever DcActionsChecker reports this DC type as disabled.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            // The checker's explanation, when present, takes precedence over the base tooltip.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            // Unlike the all-accounts action, no account-problem warning is checked here; the
            // metric is sent and retrieval runs for this account alone.
            metricsSender.SubmitClickReceiveForAccountButtonEvent(mainForm.GetSettingsFromView().LeftPanelSelectedName, account);
            reportSenderCore.RetrieveLog(dcType, account);
        }

        private readonly MainForm mainForm;
        private readonly ReportSenderCore reportSenderCore;
        private readonly IAccount account;
        private readonly DCType dcType;

        [NotNull]
        private readonly IRequestDocflowsMetricsSender metricsSender;
    }
}
