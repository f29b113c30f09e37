/*
 * Source of account presentations: OnAccountsChanged takes an optional active account, and Changed
 * carries an account list together with one account.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    public interface IAccountsProvider
    {
        event Action<IList<AccountPresentation>, AccountPresentation> Changed;
        void OnAccountsChanged([CanBeNull] AccountPresentation activeAccount);
        IList<AccountPresentation> GetAccounts();
        IList<AccountPresentation> GetActiveAccounts();
    }
}
