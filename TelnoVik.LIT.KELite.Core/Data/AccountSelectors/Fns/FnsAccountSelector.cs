// TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Fns: the account and organization a tax document is for, chosen by the
// INN and KPP it names among the accounts with a head organization.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Fns
{
    /// <summary>
    /// Fits needs an equal INN, and checks the KPP only when one is given: with Inn 7701234567 and
    /// an empty KPP, an organization with that INN fits whatever its KPP.
    /// </summary>
    public class FnsAccountSelectorParams
    {
        /// <summary>A KPP left empty looks for the INN alone.</summary>
        public FnsAccountSelectorParams(InnKpp innKpp)
        {
            InnKpp = innKpp ?? throw new ArgumentNullException(nameof(innKpp));
        }

        public InnKpp InnKpp { get; }

        public ISelectionCriterionDescription CriterionDescription => new InnKppCriterionDescription(InnKpp);

        public bool Fits(IOrganization organization) =>
            organization.Inn == InnKpp.Inn && (string.IsNullOrEmpty(InnKpp.Kpp) || organization.Kpp == InnKpp.Kpp);
    }

    public class AccountAndOrganization
    {
        public AccountAndOrganization(IAccount account, IOrganization organization)
        {
            Account = account ?? throw new ArgumentNullException(nameof(account));
            Organization = organization ?? throw new ArgumentNullException(nameof(organization));
        }

        public IAccount Account { get; }
        public IOrganization Organization { get; }
    }

    public class FnsAccountSelector
    {
        private readonly IAccountManager accountManager;
        private readonly IAccount preferredAccount;

        /// <summary>The preferred account is chosen when it is one of several that fit; none leaves several an error.</summary>
        public FnsAccountSelector(IAccountManager accountManager, IAccount preferredAccount)
        {
            this.accountManager = accountManager ?? throw new ArgumentNullException(nameof(accountManager));
            // May be null; only its Id is compared.
            this.preferredAccount = preferredAccount;
        }

        /// <summary>Throws the account-selection exception that tells why none could be chosen.</summary>
        public AccountAndOrganization GetSuitableAccount(FnsAccountSelectorParams selectorParams)
        {
            if (selectorParams == null) throw new ArgumentNullException(nameof(selectorParams));
            var criterion = selectorParams.CriterionDescription;
            // Accounts without a head organization are dropped first, so if every account is
            // headless the result is the same as having no accounts.
            var accounts = accountManager.GetAllIncludingHeadless().Where(account => account.FindHeadOrganization() != null).ToList();
            if (accounts.Count == 0)
                throw new NoAccountsException(criterion);
            // Only tax-office organizations are searched, not pension-fund ones.
            var having = accounts.Where(account => account.FnsOrganizations.Any(selectorParams.Fits)).ToList();
            if (having.Count == 0)
                throw new NoSuitableAccountException(criterion);
            var enabled = having.Where(account => !account.Disabled).ToList();
            // When every fitting account is disabled, the first one in the manager's order is the
            // one named to the user.
            if (enabled.Count == 0)
                throw new NoSuitableAccountException(criterion, having[0]);
            // The preferred account is used only if it is enabled and fits; otherwise the number
            // of enabled accounts decides.
            var chosen = enabled.FirstOrDefault(account => preferredAccount != null && account.Id == preferredAccount.Id);
            if (chosen == null && enabled.Count > 1)
                throw new AmbiguousAccountSelectionException(criterion);
            // With enabled accounts A and B and B preferred, B is chosen; with nothing preferred,
            // an exception is thrown; with only A enabled, A is chosen.
            chosen = chosen ?? enabled[0];
            var organizations = chosen.FnsOrganizations.Where(selectorParams.Fits).ToList();
            // The list can't be empty, since the chosen account is one that fits; an empty KPP
            // matching two branches with the same INN makes the choice ambiguous.
            if (organizations.Count > 1)
                throw new AmbiguousOrganizationSelectionException(criterion, chosen);
            return new AccountAndOrganization(chosen, organizations[0]);
        }
    }
}
