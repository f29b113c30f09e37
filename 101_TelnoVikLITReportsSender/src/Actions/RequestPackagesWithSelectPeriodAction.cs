/*
 * Menu action that fetches documents of the action's circulation type for a chosen account. It
 * first checks the account setup. It then takes the single active account or asks the user to
 * choose one, records a metrics event, and calls ReportSenderCore.RetrieveAllLog. Its enabled
 * state and tooltip also follow DcActionsChecker for that type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Configurator.AccountSelection;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Actions
{
	public class RequestPackagesWithSelectPeriodAction : MainFormAction
	{
        public RequestPackagesWithSelectPeriodAction(MainForm mainForm, ReportSenderCore reportSenderCore,
            DCType dcType, IConfiguratorRunner configuratorRunner, IRequestDocflowsMetricsSender metricsSender, IEmbargoDetector embargoDetector)
			: base("Получить документы за определенный период", "Загрузка документов за определенный период", true, embargoDetector, dcType)
		{
			this.mainForm = mainForm;
			this.reportSenderCore = reportSenderCore;
            this.dcType = dcType;
            this.configuratorRunner = configuratorRunner;
			this.metricsSender = metricsSender;
		}
        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // Both UpdateState overloads apply the same extra rule, so whichever one is called,
            // the action stays disabled while work with this type is switched off.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }
        public override void UpdateState()
        {
            base.UpdateState();
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }
        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            // An explanation for a disabled type, when not null, takes precedence over the base
            // tooltip.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ??
                base.GetToolTipText(descriptors);
        }

		protected override void ExecuteInternal()
		{
			IAccount[] allAccounts = reportSenderCore.GetAllAccounts();
			IAccount[] accounts = reportSenderCore.GetActiveAccounts();
			var accountsSettingsValidator = new AccountsProblemsChecker(allAccounts, accounts, mainForm, configuratorRunner);

			// True means a warning was shown, so the request is dropped.
			if (accountsSettingsValidator.ShowWarningIfNeeded("Получение документов", "отправлять и получать документы"))
				return;
			// Exactly one active account skips the selection form; any other count opens it.
			if (accounts.Length == 1)
				RetrieveLog(accounts[0]);
			else
			{
				var accountSelectionForm = new AccountSelectionForm(accounts);
				if (accountSelectionForm.ShowDialog(mainForm) == DialogResult.OK)
				{
					IAccount selectedAccount = accountSelectionForm.SelectedAccount;
					// A confirmed dialog with no selected account does nothing.
					if (selectedAccount != null)
						RetrieveLog(selectedAccount);
				}
			}
		}

        private void RetrieveLog(IAccount account)
        {
            // The metrics event is sent before retrieval, with the left panel's selected name
            // taken from the form's view settings.
            metricsSender.SubmitClickReceiveWithSelectPeriodButtonEvent(mainForm.GetSettingsFromView().LeftPanelSelectedName, account);
            reportSenderCore.RetrieveAllLog(dcType, account);
        }

		private readonly MainForm mainForm;
		private readonly ReportSenderCore reportSenderCore;
        private readonly DCType dcType;
        private readonly IConfiguratorRunner configuratorRunner;
		private readonly IRequestDocflowsMetricsSender metricsSender;
	}
}
