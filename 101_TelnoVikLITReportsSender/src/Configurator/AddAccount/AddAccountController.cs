/*
 * Drives the add-or-edit account dialog. The controller creates the form and passes itself in, so
 * the form can call CreateOrUpdateAccount; it then shows the form modally and, when the dialog
 * closes with OK, reports the changed account to the accounts provider. CreateOrUpdateAccount runs
 * the account command as a long operation on the form. On success it stores the result on the
 * form, and AddOrEditAccount later reads it back as CommandResult.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using RoboContainer.Infection;
using TelnoVik.LIT.KELite.Tools.Commands;

using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    /// <summary>
    /// Carries the server name, certificate and MriCode entered in the configurator to the account
    /// command.
    /// </summary>
    public class CreateOrUpdateAccountParametersFromConfigurator
    {
        public CreateOrUpdateAccountParametersFromConfigurator(string serverName, Cryptography.Certificate certificate, string mriCode)
        {
            MriCode = mriCode;
            ServerName = serverName;
            Certificate = certificate;
        }


        public string ServerName { get; }
        public Cryptography.Certificate Certificate { get; }
        public string MriCode { get; private set; }
    }

    public class AddAccountController : IAddAccountController
    {
        /// <summary>
        /// The container uses this constructor, which wires up the real form and
        /// CreateOrUpdateAccountCommand. The other constructor takes these factories directly and
        /// does not check its arguments for null.
        /// </summary>
        [ContainerConstructor]
        public AddAccountController(IAccountsProvider accountsProvider)
            : this(accountsProvider,
                   controller => new AddAccountForm(controller),
                   (owner, accountBefore, account) => new CreateOrUpdateAccountCommand(owner, accountBefore, account))
        {
        }

        public AddAccountController(
            IAccountsProvider accountsProvider,
            Func<AddAccountController, IAddAccountForm> createAddAccountForm,
            Func<IWin32Window, AccountPresentation, CreateOrUpdateAccountParametersFromConfigurator, ICommandWithResult<AccountCommandResult>> createAccountCommand)
        {
            this.accountsProvider = accountsProvider;
            this.createAddAccountForm = createAddAccountForm;
            this.createAccountCommand = createAccountCommand;
        }

        public AccountCommandResult AddAccount(IWin32Window parentForm)
        {
            return AddOrEditAccount(parentForm, null);
        }

        public AccountCommandResult EditAccount(IWin32Window parentForm, AccountPresentation account)
        {
            return AddOrEditAccount(parentForm, account);
        }

        public void CreateOrUpdateAccount(IWithCommandForm<AccountCommandResult> form, AccountPresentation accountBefore, CreateOrUpdateAccountParametersFromConfigurator parameters, Action<AccountCommandResult> postAction)
        {
            var getCertificateCommand = createAccountCommand(form, accountBefore, parameters);
            // The callback first updates the form through OnResultReceived and only then, on OK
            // status, calls postAction, so postAction sees the form already holding the result.
            // postAction is called on OK even when the result is null.
            form.RunLongCommand(getCertificateCommand, (enabledInputControls, resultStatus, result) =>
                {
                    OnResultReceived(form, resultStatus, result);
                    if (resultStatus == ResultStatus.OK)
                        postAction(result);
                },
                "Ошибка при добавлении (или обновлении) пользователя");
        }

        private void OnResultReceived(IWithCommandForm<AccountCommandResult> form, ResultStatus resultStatus, AccountCommandResult result)
        {
            // Any non-OK status or a null result leaves the form's state and CommandResult
            // unchanged.
            if (resultStatus != ResultStatus.OK || result == null)
                return;

            var message = result.IsCreated ? "Пользователь добавлен" : "Пользователь обновлен";
            form.ContinuousProcessControl.SetCompletedState(message);
            form.CommandResult = result;
        }

        [CanBeNull]
        private AccountCommandResult AddOrEditAccount(IWin32Window parentForm, [CanBeNull] AccountPresentation account)
        {
            var addAccountForm = createAddAccountForm(this);
            // Init is called only when editing; a null account opens the form for adding.
            if (account != null)
                addAccountForm.Init(account);

            // Any dialog result other than OK returns null and does not notify the accounts
            // provider.
            if (addAccountForm.ShowDialog(parentForm) != DialogResult.OK)
                return null;

            var result = addAccountForm.CommandResult;
            accountsProvider.OnAccountsChanged(result.Account.ToPresentation());

            return result;
        }

        private readonly IAccountsProvider accountsProvider;
        private readonly Func<AddAccountController, IAddAccountForm> createAddAccountForm;
        private readonly Func<IWin32Window, AccountPresentation, CreateOrUpdateAccountParametersFromConfigurator, ICommandWithResult<AccountCommandResult>> createAccountCommand;
    }
}
