/*
 * Opens configurator screens over a parent form: the accounts list, account creation and
 * organization editing.
 */
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Applications.Configurator
{
    public interface IConfiguratorRunner
    {
        void ShowAccountsForm(Form parent);
        void ShowCreateAccountForm(Form parent);

        void EditOrganization(IOrganizationPresentation organization);
    }
}
