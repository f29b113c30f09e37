/*
 * An account form that carries an AccountCommandResult and takes the account to show through Init.
 */
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public interface IAddAccountForm : IWithCommandForm<AccountCommandResult>
    {
        void Init(AccountPresentation accountBefore);
    }
}
