/*
 * A single action that either sends the selected documents or, when that is impossible, fetches
 * new ones from the server. It always makes the selected documents the active selection first. If
 * ReportSenderCore says they can be sent, it records a metric and sends with the third flag set to
 * true. Otherwise it runs the account-problem check and, if no warning is shown, records the
 * metric and retrieves documents for all active accounts.
 */
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class SendReceiveAction : MainFormAction
    {
        /// <summary>
        /// The text, short text and tooltip are fixed, and only the panel of its own dcType uses
        /// this action.
        /// </summary>
        public SendReceiveAction([NotNull] ReportSenderCore reportSenderCore, [NotNull] DCListDataProvider dataProvider,
                                 [NotNull] LeftPanelPagesSwitcher leftPanelPagesSwitcher, MainForm parentForm, DCType dcType,
                                 IConfiguratorRunner configuratorRunner, IRequestDocflowsMetricsSender metricsSender, IEmbargoDetector embargoDetector)
            : base("Отправить и получить", "Отправить и получить", "Отправить выделенные документы и получить новые документы с сервера",
                   true, embargoDetector, dcType)
        {
            this.reportSenderCore = reportSenderCore;
            this.dataProvider = dataProvider;
            this.leftPanelPagesSwitcher = leftPanelPagesSwitcher;
            this.parentForm = parentForm;
            this.dcType = dcType;
            this.configuratorRunner = configuratorRunner;
            this.metricsSender = metricsSender;
        }

        public override void UpdateState(DCType panelDCType, System.Collections.Generic.IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // The extra DcActionsChecker gate applies after the base checks, as in the other send
            // and receive actions.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(System.Collections.Generic.IList<IDCViewDescriptor> descriptors)
        {
            // A disabled DC type shows the checker's explanation instead of the usual tooltip.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            var dcDescriptors = dataProvider.GetDCDescriptors();
            var dcs = reportSenderCore.FindDCs(dcDescriptors).ToArray();
            // The selection is switched on both paths below, even when the flow ends up retrieving
            // rather than sending.
            leftPanelPagesSwitcher.SelectActiveDCs(dcDescriptors);
            // When the documents can be sent, the account-problem check is skipped and the method
            // returns right after Send.
            if(reportSenderCore.CanSend(dcType, dcs))
            {
                metricsSender.SubmitClickSendAndReceiveButtonEvent(parentForm.GetSettingsFromView().LeftPanelSelectedName);
                // true is passed as the third argument and false for ignoring check errors, so
                // documents with check errors are not forced through.
                reportSenderCore.Send(dcType, dcs, true, false);
                return;
            }

            // Reached only when the selection cannot be sent, for example when nothing sendable is
            // selected.
            var allAccounts = reportSenderCore.GetAllAccounts();
            var activeAccounts = reportSenderCore.GetActiveAccounts();
            var accountsProblemsChecker = new AccountsProblemsChecker(allAccounts, activeAccounts, parentForm, configuratorRunner);
            // The metric and retrieval run only when no warning is shown; after a warning the
            // action does nothing more.
            if(!accountsProblemsChecker.ShowWarningIfNeeded("Получение документов", "отправлять и получать документы"))
            {
                metricsSender.SubmitClickSendAndReceiveButtonEvent(parentForm.GetSettingsFromView().LeftPanelSelectedName);
                reportSenderCore.RetrieveLog(dcType);
            }
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dataProvider;
        private readonly LeftPanelPagesSwitcher leftPanelPagesSwitcher;
        private readonly MainForm parentForm;
        private readonly DCType dcType;
        private readonly IConfiguratorRunner configuratorRunner;
        private readonly IRequestDocflowsMetricsSender metricsSender;
    }
}
