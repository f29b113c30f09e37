/*
 * Accounts window contract: filled with a list and an optional active account, it refreshes single
 * accounts and selects an organization by id.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.ReportsSender.Configurator.AddAccount;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    /// <summary>
    /// Inherits IWithCommandForm for two result types, so it has a CommandResult for AccountsResult
    /// and another for AccountCommandResult; callers reach each through its own interface.
    /// </summary>
    public interface IAccountsForm : IWithCommandForm<AccountsResult>, IWithCommandForm<AccountCommandResult>
    {
        void Init(IList<AccountPresentation> accounts, [CanBeNull] AccountPresentation active);
        void RefreshAccount(AccountPresentation account);
        void SelectOrganization(Guid orgId);
    }
}
