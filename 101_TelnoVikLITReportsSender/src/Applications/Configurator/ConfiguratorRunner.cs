/*
 * Forwards configurator requests to an IShowAccountsController: showing the accounts list, adding
 * an account, or editing an organization.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Applications.Configurator
{
    public class ConfiguratorRunner : IConfiguratorRunner
    {
        /// <summary>
        /// A null controller is rejected up front.
        /// </summary>
        public ConfiguratorRunner([NotNull] IShowAccountsController showAccountsController)
        {
            if(showAccountsController == null)
                throw new ArgumentNullException("showAccountsController");

            this.showAccountsController = showAccountsController;
        }

        public void ShowAccountsForm(Form parent)
        {
            showAccountsController.ShowAccounts(parent);
        }

        public void ShowCreateAccountForm(Form parent)
        {
            showAccountsController.AddAccount(parent);
        }

        public void EditOrganization(IOrganizationPresentation organization)
        {
            // Every edit call generates a fresh Guid, so repeated edits of the same organization
            // each receive their own identifier.
            showAccountsController.EditOrganization(organization, Guid.NewGuid());
        }

        private readonly IShowAccountsController showAccountsController;
    }
}
