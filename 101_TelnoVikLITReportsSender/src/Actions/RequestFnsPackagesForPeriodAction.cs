/*
 * Lets the user load documents of the current DC type for a date range they choose. On execute it
 * records a click metric and resolves one account, either silently or through a selection dialog.
 * It then asks for a period and passes it to ReportSenderCore in UTC. Any warning or cancelled
 * dialog ends the flow without a request.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Configurator.AccountSelection;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Metrics;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class RequestFnsPackagesForPeriodAction : MainFormAction
    {
        /// <summary>
        /// Limited to the Docflow and ExternalServiceDocflow panels; the DC type actually used is
        /// read through getCurrentDcType when the action runs.
        /// </summary>
        public RequestFnsPackagesForPeriodAction(
            Form mainForm, ReportSenderCore reportSenderCore, Func<DCType> getCurrentDcType,
            IConfiguratorRunner configuratorRunner, IEmbargoDetector embargoDetector)
            : base(
                "Выбрать даты загрузки документов", "Загрузка документов за выбранный период времени", true,
                embargoDetector, DCType.Docflow, DCType.ExternalServiceDocflow)
        {
            this.mainForm = mainForm;
            this.reportSenderCore = reportSenderCore;
            this.getCurrentDcType = getCurrentDcType;
            this.configuratorRunner = configuratorRunner;
        }

        protected override void ExecuteInternal()
        {
            // The metric is sent before any dialog, so the click is recorded even if the user
            // later cancels.
            KEContainer.Instance.Get<IRequestFnsForPeriodMetricsSender>()
                       .TrySubmitRequestPackagesForPeriodButtonClickEvent(getCurrentDcType());
            var account = SelectAccount();
            // Null means the account check warned or the user cancelled account selection.
            if (account == null)
                return;
            var selectPeriodForm = new SelectPeriodForm();
            if (selectPeriodForm.ShowDialog() == DialogResult.OK)
            {
                // The period chosen in the form is converted to UTC before being passed to the
                // core.
                var dcFrom = selectPeriodForm.From.ToUniversalTime();
                var dcTo = selectPeriodForm.To.ToUniversalTime();
                // Read again here so the request uses the panel type current after the dialog
                // closes.
                var dcType = getCurrentDcType();
                reportSenderCore.RetrieveLogForPeriod(dcType, dcFrom, dcTo, account);
            }
        }

        [CanBeNull]
        private IAccount SelectAccount()
        {
            var activeAccounts = reportSenderCore.GetActiveAccounts();
            var accountsProblemsChecker = new AccountsProblemsChecker(
                reportSenderCore.GetAllAccounts(), activeAccounts, mainForm, configuratorRunner);
            // If the checker shows a warning, the flow stops with no account.
            if (accountsProblemsChecker.ShowWarningIfNeeded("Получение документов", "отправлять и получать документы"))
                return null;
            // Exactly one active account is used without asking; with zero or several, the
            // selection dialog is shown.
            if (activeAccounts.Length == 1)
                return activeAccounts[0];
            var accountSelectionForm = new AccountSelectionForm(activeAccounts);
            // Returns null when the dialog is closed without OK.
            return accountSelectionForm.ShowDialog(mainForm) == DialogResult.OK ? accountSelectionForm.SelectedAccount : null;
        }

        private readonly Form mainForm;
        private readonly ReportSenderCore reportSenderCore;
        private readonly Func<DCType> getCurrentDcType;
        private readonly IConfiguratorRunner configuratorRunner;
    }
}
