/*
 * Shows a warning dialog when no active account exists and, if the user confirms, sends them to
 * the configurator. It has two forms: a generic startup dialog, and an action-specific one with a
 * caption and message. The counts of all accounts and of active accounts are captured at
 * construction, and the no-problem decision is delegated to AccountsHasNoProblem. After OK, the
 * configurator opens the accounts list when accounts exist but none is active; otherwise it opens
 * the account-creation form.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools.Diagnosers;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Configurator;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class AccountsProblemsChecker
    {
        public AccountsProblemsChecker(
            ICollection<IAccount> allAccounts,
            ICollection<IAccount> activeAccounts,
            [CanBeNull] Form parentForm, 
            IConfiguratorRunner configuratorRunner)
        {
            this.parentForm = parentForm;
            this.configuratorRunner = configuratorRunner;
            accountsHasNoProblem = new AccountsHasNoProblem(allAccounts, activeAccounts);
            allAccountsCount = allAccounts.Count;
            activeAccountsCount = activeAccounts.Count;
        }
        
        public void ShowWarningIfNeeded()
        {
            if (accountsHasNoProblem.IsTrue)
                return;
            var warningForm = new AccountsProblemStartupForm();
            var dialogResult = warningForm.ShowDialog(parentForm);
            if (dialogResult == DialogResult.OK)
            {
                RunConfiguratorInternal();
            }
        }

        /// <summary>
        /// Returns true whenever the warning was shown, whatever the user chose, so the caller can
        /// abandon the action. False means the accounts need no warning.
        /// </summary>
        public bool ShowWarningIfNeeded(string caption, string action)
        {
            if (accountsHasNoProblem.IsTrue)
                return false;
            // The action text continues a Russian sentence that begins "In order to". It must
            // therefore read as a clause that fits after it, ending before the comma.
            var message = "Чтобы " + action + ",";
            var warningForm = new AccountsProblemForm
            {
                Text = caption,
                Message = message
            };
            var dialogResult = warningForm.ShowDialog(parentForm);
            if (dialogResult == DialogResult.OK)
            {
                RunConfiguratorInternal();
            }
            return true;
        }

        private void RunConfiguratorInternal()
        {
            if (HasOnlyDisabledAccounts())
            {
                configuratorRunner.ShowAccountsForm(parentForm);
            }
            else
            {
                configuratorRunner.ShowCreateAccountForm(parentForm);
            }
            
        }

        private bool HasOnlyDisabledAccounts()
        {
            // With 3 accounts and 0 active this gives true, so the accounts list opens. With 0
            // accounts it gives false, so the creation form opens.
            return allAccountsCount > 0 && activeAccountsCount == 0;
        }

        [CanBeNull]
        private readonly Form parentForm;
        private readonly int allAccountsCount;
        private readonly int activeAccountsCount;
        private readonly IAccountsHasNoProblem accountsHasNoProblem;
        private readonly IConfiguratorRunner configuratorRunner;
    }
}
