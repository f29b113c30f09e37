/*
 * Supplies account presentations through a delegate and notifies subscribers when the set of
 * accounts changes. Every call rebuilds the list through that delegate. For that reason
 * OnAccountsChanged looks up the active account again by Id in the fresh list before raising
 * Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.GlobalSettingsService;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.ReportsSender.Tools;

using RoboContainer.Infection;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    public class AccountsProvider : IAccountsProvider
    {
	    /// <summary>
	    /// The container uses this constructor; each GetAccounts call then re-reads the accounts
	    /// from the utility and wraps them anew.
	    /// </summary>
	    [ContainerConstructor]
	    public AccountsProvider(IAccountUtility accountUtility)
            : this(() => accountUtility.GetAccounts().ToPresentations())
	    {
	    }
        public AccountsProvider(Func<IList<AccountPresentation>> getAccounts)
        {
			this.getAccounts = getAccounts;
        }

	    public IList<AccountPresentation> GetAccounts()
	    {
		    return getAccounts();
	    }

	    public IList<AccountPresentation> GetActiveAccounts()
	    {
			return getAccounts().Where(account => !account.Disabled).ToList();
	    }

		/// <summary>
		/// The empty default handler lets Changed be raised even when nothing has subscribed.
		/// </summary>
		public event Action<IList<AccountPresentation>, AccountPresentation> Changed = (accounts, activeAccount) => { };

	    public void OnAccountsChanged(AccountPresentation activeAccount)
	    {
			var accounts = GetAccounts();

			AccountPresentation newActiveAccount = null;
		    if (activeAccount != null)
		    {
			    // Stays null if the previously active account is no longer in the list.
			    newActiveAccount = accounts.FirstOrDefault(presentation => presentation.Id == activeAccount.Id);
		    }

			Changed(accounts, newActiveAccount);
		}

	    private readonly Func<IList<AccountPresentation>> getAccounts;
    }
}
