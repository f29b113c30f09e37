using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data.AccountSelectors
{
    /// <summary>Looked for by the OKPO code a statistics report carries: "ОКПО 12345678".</summary>
    public class OkpoCriterionDescription : ISelectionCriterionDescription
    {
        public OkpoCriterionDescription(string okpo)
        {
            Okpo = okpo ?? "";
        }

        public string Okpo { get; }

        public string GetSearchConditionDescription() => "ОКПО " + Okpo;
    }

    /// <summary>
    /// Chooses, in the session's database, the organization a report of a fund or of statistics is for: the one
    /// organization of the enabled accounts that the report's INN and KPP (or OKPO) name. No account, an account that
    /// is off, several accounts or several organizations each end in their own exception.
    /// </summary>
    public class ReportOrganizationSelector
    {
        private readonly INHibernateService nhibernateService;

        public ReportOrganizationSelector(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public Organization SelectByInnKpp(InnKpp innKpp)
        {
            if (innKpp == null) throw new ArgumentNullException(nameof(innKpp));
            return Select(new InnKppCriterionDescription(innKpp),
                          organization => organization.Inn == innKpp.Inn && (string.IsNullOrEmpty(innKpp.Kpp) || organization.Kpp == innKpp.Kpp));
        }

        public Organization SelectByOkpo(string okpo) =>
            Select(new OkpoCriterionDescription(okpo), organization => !string.IsNullOrEmpty(okpo) && organization.Okpo == okpo);

        private Organization Select(ISelectionCriterionDescription criterion, Func<Organization, bool> fits)
        {
            var accounts = nhibernateService.GetAll<Account>().Where(account => account.FindHeadOrganization() != null).ToList();
            if (accounts.Count == 0)
                throw new NoAccountsException(criterion);
            var having = accounts.Where(account => account.Organizations.Any(fits)).ToList();
            var enabled = having.Where(account => !account.Disabled).ToList();
            if (enabled.Count == 0)
                throw new NoSuitableAccountException(criterion, having.FirstOrDefault());
            if (enabled.Count > 1)
                throw new AmbiguousAccountSelectionException(criterion);
            var organizations = enabled[0].Organizations.Where(fits).ToList();
            if (organizations.Count > 1)
                throw new AmbiguousOrganizationSelectionException(criterion, enabled[0]);
            return organizations[0];
        }
    }
}
