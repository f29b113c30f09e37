/*
 * Requests new documents from the server for all active accounts, for one DC type. State updates
 * add a gate from DcActionsChecker on top of the base checks. Execution first lets
 * AccountsProblemsChecker warn about account issues, and only if no warning is shown does it send
 * a click metric and start retrieval.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.Applications;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class RequestPackagesAction : MainFormAction
    {
        /// <summary>
        /// Text and short text are the same label, and the action applies only to the panel of its
        /// own dcType.
        /// </summary>
        public RequestPackagesAction(ReportSenderCore reportSenderCore, MainForm parentForm, DCType dcType, IConfiguratorRunner configuratorRunner,
                                     IRequestDocflowsMetricsSender metricsSender, IEmbargoDetector embargoDetector)
            : base("Все активные пользователи", "Все активные пользователи", "Получение документов с сервера", true, embargoDetector, dcType)
        {
            this.reportSenderCore = reportSenderCore;
            this.dcType = dcType;
            this.configuratorRunner = configuratorRunner;
            this.metricsSender = metricsSender;
            this.parentForm = parentForm;
        }

        public override void UpdateState(DCType panelDCType, System.Collections.Generic.IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // Whatever the base decided, the action is also disabled while DcActionsChecker
            // reports work with this DC type as disabled.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // Same extra gate for the overload that takes no panel or descriptors.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(System.Collections.Generic.IList<IDCViewDescriptor> descriptors)
        {
            // A non-null message from the checker explaining why the DC type is disabled replaces
            // the normal tooltip.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            var allAccounts = reportSenderCore.GetAllAccounts();
            var activeAccounts = reportSenderCore.GetActiveAccounts();
            var accountsProblemsChecker = new AccountsProblemsChecker(allAccounts, activeAccounts, parentForm, configuratorRunner);
            // A shown warning aborts before the metric, so only clicks that lead to a retrieval
            // are counted.
            if(accountsProblemsChecker.ShowWarningIfNeeded("Получение документов", "отправлять и получать документы"))
                return;
            // The metric records the name of the left panel selected in the view; retrieval is
            // then started without an account, covering all active ones.
            metricsSender.SubmitClickReceiveForActiveAccountsButtonEvent(parentForm.GetSettingsFromView().LeftPanelSelectedName);
            reportSenderCore.RetrieveLog(dcType);
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCType dcType;
        private readonly IRequestDocflowsMetricsSender metricsSender;

        [NotNull]
        private readonly IConfiguratorRunner configuratorRunner;

        [NotNull]
        private readonly MainForm parentForm;
    }
}
