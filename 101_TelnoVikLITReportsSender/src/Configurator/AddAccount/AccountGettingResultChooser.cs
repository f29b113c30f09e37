/*
 * Lets the user pick one account from several fetched account results and returns the result they
 * picked. Each result becomes a selection presentation built from its server account and its main
 * organization, and the list is shown through the selection controller under a fixed title. The
 * chosen presentation is then mapped back to a result by comparing portal user id, abonent id,
 * user id and main organization id. Returns null when the controller returns no choice.
 */
using System;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Configurator.AccountSelection;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public class AccountGettingResultChooser : IAccountGettingResultChooser
    {
        public AccountGettingResultChooser([NotNull] IAccountSelectionController accountSelectionController)
        {
            this.accountSelectionController = accountSelectionController ?? throw new ArgumentNullException(nameof(accountSelectionController));
        }

        public AccountGettingResult Choose(AccountGettingResult[] accountGettingResults)
        {
            if(accountGettingResults == null)
                throw new ArgumentNullException(nameof(accountGettingResults));
            // Every result needs an organization flagged as main; otherwise First throws
            // InvalidOperationException here.
            var allAccountPresentations = accountGettingResults.Select(CreateAccountPresentation).ToArray();
            var chosenAccount = accountSelectionController.SelectAccount("Выбор головной организации", allAccountPresentations, null);
            if(chosenAccount == null)
                return null;
            // Matching uses the four ids the presentation was built from rather than reference
            // equality; equal ids give the first such result, and no match makes First throw.
            return accountGettingResults.First(accountGettingResult => IsEquivalentToChosen(accountGettingResult, chosenAccount));
        }

        private AccountSelectionPresentation CreateAccountPresentation(AccountGettingResult accountGettingResult)
        {
            var accountOnServer = accountGettingResult.AccountOnServer;
            var mainOrganization = accountOnServer.Organizations.First(x => x.IsMainOrg);
            return new AccountSelectionPresentation(accountOnServer.PortalUserId, accountOnServer.AbonentId, accountOnServer.UserId, accountOnServer.GroupName,
                                                    mainOrganization.Id, mainOrganization.FullName,
                                                    new InnKpp(mainOrganization.Inn, mainOrganization.Kpp));
        }

        private static bool IsEquivalentToChosen(AccountGettingResult accountGettingResult, AccountSelectionPresentation chosenSelectionPresentation)
        {
            var accountOnServer = accountGettingResult.AccountOnServer;
            // Must pick the main organization the same way CreateAccountPresentation does, or the
            // ids will not line up.
            var mainOrganization = accountOnServer.Organizations.First(x => x.IsMainOrg);
            return accountOnServer.PortalUserId == chosenSelectionPresentation.PortalId &&
                   accountOnServer.AbonentId == chosenSelectionPresentation.AbonentId &&
                   accountOnServer.UserId == chosenSelectionPresentation.UserId &&
                   mainOrganization.Id == chosenSelectionPresentation.MainOrgId;
        }

        private readonly IAccountSelectionController accountSelectionController;
    }
}
