/*
 * Writes one info line per account to the "Core" log, giving its title, database id, key and
 * enabled flag. An exception thrown while fetching or formatting the accounts is logged as a
 * warning and swallowed, so the caller always returns normally.
 */
using System;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class AccountsLogger : IAccountsLogger
    {
        private readonly IAccountCore accountCore;

        public AccountsLogger([NotNull] IAccountCore accountCore)
        {
            this.accountCore = accountCore ?? throw new ArgumentNullException("accountCore");
        }

        public void TryLog()
        {
            try
            {
                var accounts = accountCore.GetAllAccounts();
                foreach (var account in accounts)
                {
                    // Enabled is logged as the negation of Disabled, so Disabled=false logs
                    // enabled = True.
                    log.Info($"Account '{account.Title}': database id '{account.Id}', {account.Title}, PAU: '{account.GetAccountKey()}', enabled = {(!account.Disabled).ToString()}");
                }
            }
            catch (Exception e)
            {
                log.Warn("Failed to enumerate accounts.", e);
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
