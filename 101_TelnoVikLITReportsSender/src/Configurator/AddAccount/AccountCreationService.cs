/*
 * Adds or updates a local account for a server and certificate. Create asks the getter for
 * candidates, passing every known account including headless ones. Zero candidates throws, one is
 * used directly, and several go to the chooser. SaveOrUpdate builds a description from the
 * server-side account, persists it against the database record, and stores the MRI code on the
 * result.
 */
using System;
using JetBrains.Annotations;
using KELite.Common.Tools.Exceptions;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Manager;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public class AccountCreationService : IAccountCreationService
    {
        /// <summary>
        /// Has no handler list of its own: add and remove go straight to accountPersistService, so
        /// subscribers receive only the strings that service raises.
        /// </summary>
        public event Action<string> Operation
        {
            add { accountPersistService.Operation += value; }
            remove { accountPersistService.Operation -= value; }
        }

        /// <summary>
        /// All five dependencies are required; any null argument throws ArgumentNullException.
        /// </summary>
        public AccountCreationService(
            [NotNull] IAccountManager accountManager,
            [NotNull] IAccountGetter accountGetter,
            [NotNull] IAccountGettingResultChooser accountGettingResultChooser,
            [NotNull] IAccountDescriptionService accountDescriptionService,
            [NotNull] IAccountPersistService accountPersistService)
        {
            this.accountManager = accountManager ?? throw new ArgumentNullException(nameof(accountManager));
            this.accountGetter = accountGetter ?? throw new ArgumentNullException(nameof(accountGetter));
            this.accountGettingResultChooser = accountGettingResultChooser ?? throw new ArgumentNullException(nameof(accountGettingResultChooser));
            this.accountDescriptionService = accountDescriptionService ?? throw new ArgumentNullException(nameof(accountDescriptionService));
            this.accountPersistService = accountPersistService ?? throw new ArgumentNullException(nameof(accountPersistService));
        }

        public IAccount Create(string serverName, Certificate certificate, string mriCode)
        {
            // Null, empty and whitespace-only server names are rejected, but mriCode is not
            // checked and reaches SetMriCode as given.
            if (string.IsNullOrWhiteSpace(serverName))
                throw new ArgumentNullOrWhitespaceException(nameof(serverName));
            // Casting to object forces a plain reference comparison, so any overloaded == on
            // Certificate is not used.
            if ((object)certificate == null)
                throw new ArgumentNullException(nameof(certificate));

            var gettingResults = accountGetter.GetForCreate(serverName, certificate, accountManager.GetAllIncludingHeadless());
            if (gettingResults.Length == 0)
                throw new AllAccountsAlreadyAddedException();

            // With exactly one candidate the chooser is skipped, so nothing is asked of the user.
            if (gettingResults.Length == 1)
                return SaveOrUpdate(serverName, certificate, mriCode, gettingResults[0]);

            // A null choice ends Create with null and nothing saved, so callers must accept a null
            // result as well as an account.
            var accountGettingResult = accountGettingResultChooser.Choose(gettingResults);
            if ((object)accountGettingResult == null)
                return null;
            return SaveOrUpdate(serverName, certificate, mriCode, accountGettingResult);
        }

        /// <summary>
        /// The server-side account feeds the description, while the database record from the same
        /// result tells the persist service what to update.
        /// </summary>
        private IAccount SaveOrUpdate(string serverName, Certificate certificate, string mriCode, AccountGettingResult accountGettingResult)
        {
            var accountDescription = accountDescriptionService.GetAccountDescription(serverName, certificate, accountGettingResult.AccountOnServer);
            var account = accountPersistService.SaveOrUpdate(accountDescription, accountGettingResult.AccountInDB);
            // The MRI code is set only when persisting returned an account; a null result is
            // passed back to the caller unchanged.
            if ((object)account != null)
                accountManager.SetMriCode(account, mriCode);
            return account;
        }

        private readonly IAccountManager accountManager;
        private readonly IAccountGetter accountGetter;
        private readonly IAccountGettingResultChooser accountGettingResultChooser;
        private readonly IAccountDescriptionService accountDescriptionService;
        private readonly IAccountPersistService accountPersistService;
    }
}
