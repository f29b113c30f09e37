/*
 * Creates a new account or updates an existing one against a named server with a certificate, and
 * wraps the outcome with a flag telling creation from update. A null account to update selects the
 * creation service; otherwise the update service runs. Subscribers to Operation are registered on
 * both services, so messages from either path reach the same handlers.
 */
using System;

using KELite.Common.Tools.Exceptions;

using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Accounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public class AccountService : IAccountService
    {
        public AccountService([NotNull] IAccountCreationService accountCreationService, [NotNull] IAccountUpdateService accountUpdateService)
        {
            this.accountCreationService = accountCreationService ?? throw new ArgumentNullException(nameof(accountCreationService));
            this.accountUpdateService = accountUpdateService ?? throw new ArgumentNullException(nameof(accountUpdateService));
        }

        /// <summary>
        /// Adding or removing a handler touches both services, so one subscription covers whichever
        /// path CreateOrUpdate takes.
        /// </summary>
        public event Action<string> Operation
        {
            add
            {
                accountCreationService.Operation += value;
                accountUpdateService.Operation += value;
            }
            remove
            {
                accountCreationService.Operation -= value;
                accountUpdateService.Operation -= value;
            }
        }

        public AccountCommandResult CreateOrUpdate(IAccount accountToUpdate, string serverName, Certificate certificate, string mriCode)
        {
            if(string.IsNullOrWhiteSpace(serverName))
                throw new ArgumentNullOrWhitespaceException(nameof(serverName));
            if(certificate == null)
                throw new ArgumentNullException(nameof(certificate));
            // Only serverName and certificate are checked; mriCode is passed on as given, possibly
            // null.
            return accountToUpdate == null
                       ? GetResultOrDefault(accountCreationService.Create(serverName, certificate, mriCode), true)
                       : GetResultOrDefault(accountUpdateService.Update(accountToUpdate, serverName, certificate, mriCode), false);
        }

        /// <summary>
        /// A null account from either service becomes a null result instead of a result wrapping
        /// null, so callers must check for null.
        /// </summary>
        private AccountCommandResult GetResultOrDefault(IAccount account, bool isCreated)
        {
            return account == null
                       ? null
                       : new AccountCommandResult(account, isCreated);
        }

        private readonly IAccountCreationService accountCreationService;
        private readonly IAccountUpdateService accountUpdateService;
    }
}
