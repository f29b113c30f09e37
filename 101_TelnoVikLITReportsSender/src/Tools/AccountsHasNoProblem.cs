/*
 * Tells whether the account setup needs no warning. The answer is yes exactly when the
 * active-account collection held at least one entry at construction.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class AccountsHasNoProblem : IAccountsHasNoProblem
    {
        public AccountsHasNoProblem(ICollection<IAccount> allAccounts, ICollection<IAccount> activeAccounts)
        {
            // Only the count is kept, so later changes to the collection do not alter IsTrue.
            activeAccountsCount = activeAccounts.Count;
        }
        
        public bool IsTrue => activeAccountsCount > 0;

        private readonly int activeAccountsCount;
    }
}
