/*
 * Drives the accounts window: showing it, adding and editing accounts and organizations, and
 * refreshing one account, its local settings or all accounts.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    public interface IShowAccountsController
    {
        void ShowAccounts(IWin32Window parentForm);
        void RefreshAccountLocalSettings(AccountPresentation accountPresenation);
        void AddAccount([CanBeNull] IWin32Window parentForm);
        void AddOrganization([CanBeNull] IWin32Window parentForm, [NotNull] AccountPresentation selectedAccountPresentation);
        /// <summary>
        /// dependedPostAction is optional and defaults to null, so callers that need nothing after
        /// the refresh can leave it out.
        /// </summary>
        void RefreshAccount(AccountPresentation account, [CanBeNull] Action dependedPostAction = null);
        void EditOrganization(IOrganizationPresentation organization, Guid eventId);
        void EditAccount(AccountPresentation accountBefore);
        void RefreshAllAccounts();
    }
}
