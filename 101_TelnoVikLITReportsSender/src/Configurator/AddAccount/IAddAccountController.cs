/*
 * Controller contract for account dialogs: AddAccount and EditAccount take a parent window and
 * return an AccountCommandResult or null, while CreateOrUpdateAccount works against a form that
 * already exists.
 */
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public interface IAddAccountController
    {
        [CanBeNull]
        AccountCommandResult AddAccount(IWin32Window parentForm);

        [CanBeNull]
        AccountCommandResult EditAccount(IWin32Window parentForm, AccountPresentation account);

        /// <summary>
        /// The form is an IWithCommandForm, so it can hold the AccountCommandResult and show
        /// progress through its ContinuousProcessControl; postAction receives an
        /// AccountCommandResult.
        /// </summary>
        void CreateOrUpdateAccount(
            IWithCommandForm<AccountCommandResult> form,
            [CanBeNull] AccountPresentation accountBefore,
            [NotNull] CreateOrUpdateAccountParametersFromConfigurator parameters,
            System.Action<AccountCommandResult> postAction);
    }
}
