using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrSubjectsDetecting
{
    /// <summary>The insurer of a report to the pension fund and the office it goes to.</summary>
    public class PfrSubjects
    {
        public PfrSubjects(PFROrganization pfrOrganization, Organization organization, PFRInspection pfrInspection)
        {
            PfrOrganization = pfrOrganization ?? throw new ArgumentNullException(nameof(pfrOrganization));
            Organization = organization;
            PfrInspection = pfrInspection;
        }

        public PFROrganization PfrOrganization { get; }
        /// <summary>The account's organization of the same id or INN and KPP; null when the account has none.</summary>
        public Organization Organization { get; }
        /// <summary>The office of the insurer's UPFR code; null when it has none.</summary>
        public PFRInspection PfrInspection { get; }
    }

    /// <summary>
    /// Finds, in the session's database, the insurer of a registration number among the pension fund records of the
    /// enabled accounts, the account's organization it is, and the office of its UPFR code (kept as a new office when
    /// the program does not know the code yet).
    /// </summary>
    public class PfrSubjectsDetector
    {
        private readonly INHibernateService nhibernateService;

        public PfrSubjectsDetector(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        /// <summary>The subjects of the registration number; null when no enabled account has it.</summary>
        public PfrSubjects Detect(string pfrRegistrationNumber, InnKpp innKpp)
        {
            if (string.IsNullOrWhiteSpace(pfrRegistrationNumber))
                return null;
            var found = nhibernateService.GetAll<Account>()
                                         .Where(account => !account.Disabled)
                                         .SelectMany(account => account.PfrOrganizationList)
                                         .Where(pfr => pfr.RegNumbers.Contains(pfrRegistrationNumber.Trim()))
                                         .ToList();
            if (found.Count == 0)
                return null;
            if (found.Select(pfr => pfr.Account.Id).Distinct().Count() > 1)
                throw new AmbiguousAccountSelectionException(new InnKppCriterionDescription(innKpp ?? found[0].GetInnKpp()));
            var pfrOrganization = found[0];
            var organization = pfrOrganization.Account.Organizations.FirstOrDefault(fns => fns.OrganizationId == pfrOrganization.OrganizationId) ??
                               pfrOrganization.Account.Organizations.FirstOrDefault(fns => fns.GetInnKpp().Equals(pfrOrganization.GetInnKpp()));
            return new PfrSubjects(pfrOrganization, organization, FindOrAddInspection(nhibernateService, pfrOrganization.UpfrCode));
        }

        /// <summary>The office of the code (its UPFR code, or its id with the service), kept as a new office when the program does not know it.</summary>
        public static PFRInspection FindOrAddInspection(INHibernateService nhibernateService, string upfrCode, string title = null)
        {
            if (string.IsNullOrWhiteSpace(upfrCode))
                return null;
            var inspection = nhibernateService.GetAll<PFRInspection>().FirstOrDefault(known => string.Equals(known.UpfrCode, upfrCode, StringComparison.OrdinalIgnoreCase) ||
                                                                                               string.Equals(known.SubjectId, upfrCode, StringComparison.OrdinalIgnoreCase));
            if (inspection != null)
                return inspection;
            inspection = new PFRInspection {UpfrCode = upfrCode, InspectionCode = upfrCode, SubjectId = upfrCode, Title = title};
            nhibernateService.SaveOrUpdate(inspection);
            return inspection;
        }
    }
}
