// TelnoVik.LIT.KELite.Core.Service.Manager: the managers of the program's accounts and organizations. Each works in the
// session of the session container it is taken from (ISessionContainerFactory); a committed container writes its work.
using System;
using System.Collections.Generic;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;

namespace TelnoVik.LIT.KELite.Core.Service.Manager
{
    public interface IAccountManager
    {
        /// <summary>Every account, those without a head organization (not set up yet) too.</summary>
        IAccount[] GetAllIncludingHeadless();

        /// <summary>The account with the id; null when there is none.</summary>
        Account FindAccount(Guid accountId);

        /// <summary>Keeps the code of the tax inspection (MRI) the account reports to.</summary>
        void SetMriCode(IAccount account, string mriCode);
    }

    public interface IOrganizationsManager
    {
        /// <summary>The organization with the id of the program's database; throws when there is none.</summary>
        Organization GetOrganization(Guid organizationInternalId);

        /// <summary>The organizations of the account.</summary>
        Organization[] GetOrganizations(IAccount account);
    }

    public interface IFssSubjectManager
    {
        /// <summary>The organization's registration number at the social insurance fund and the certificate it signs its reports there with.</summary>
        void UpdateOrganizationFssInformation(Organization organization, string fssRegNumber, Certificate fssCertificate);
    }

    public interface ISfrSubjectManager
    {
        /// <summary>The certificate the organization signs its reports to the social fund with.</summary>
        void ChangeSfrOrganizationCertificate(Organization organization, Certificate sfrCertificate);
    }

    public interface IPFRSubjectManager
    {
        /// <summary>The account's pension-fund record of the organization with the service's id; a new one when it has none.</summary>
        PFROrganization FindPfrOrganization(IAccount account, Guid organizationId);

        /// <summary>The pension fund offices the program knows, by their UPFR code.</summary>
        IDictionary<string, PFRInspection> GetPfrInspections();
    }
}

namespace TelnoVik.LIT.KELite.Core.Service.Manager
{
    using System.Linq;
    using TelnoVik.LIT.KELite.Core.Service.NH;
    using TelnoVik.LIT.KELite.Core.Utility;

    public class AccountManager : IAccountManager
    {
        private readonly INHibernateService nhibernateService;

        public AccountManager(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public IAccount[] GetAllIncludingHeadless() =>
            nhibernateService.GetAll<Account>().Select(account => account.Loaded())
                             .OrderBy(account => account.Title, StringComparer.CurrentCultureIgnoreCase).Cast<IAccount>().ToArray();

        public Account FindAccount(Guid accountId) => nhibernateService.Get<Account>(accountId).Loaded();

        /// <summary>The account object given gets the code too.</summary>
        public void SetMriCode(IAccount account, string mriCode)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            var persisted = nhibernateService.Get<Account>(account.Id) ?? throw new ArgumentException($"Учетная запись {account.Title} не сохранена в базе", nameof(account));
            persisted.MriCode = mriCode;
            if (account is Account given)
                given.MriCode = mriCode;
            nhibernateService.SaveOrUpdate(persisted);
        }
    }

    public class OrganizationsManager : IOrganizationsManager
    {
        private readonly INHibernateService nhibernateService;

        public OrganizationsManager(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public Organization GetOrganization(Guid organizationInternalId)
        {
            var organization = nhibernateService.Get<Organization>(organizationInternalId) ??
                               throw new KeyNotFoundException($"Организация {organizationInternalId} не найдена в базе данных");
            organization.Account.Loaded();
            return organization;
        }

        public Organization[] GetOrganizations(IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            return nhibernateService.Get<Account>(account.Id).Loaded()?.Organizations.ToArray() ?? new Organization[0];
        }
    }

    public class SfrSubjectManager : ISfrSubjectManager
    {
        public void ChangeSfrOrganizationCertificate(Organization organization, Certificate sfrCertificate)
        {
            if (organization == null) throw new ArgumentNullException(nameof(organization));
            organization.SfrCertificateData = sfrCertificate?.Serialize();
        }
    }

    public class PFRSubjectManager : IPFRSubjectManager
    {
        private readonly INHibernateService nhibernateService;

        public PFRSubjectManager(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public PFROrganization FindPfrOrganization(IAccount account, Guid organizationId)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            return account.PfrOrganizations.Find(organizationId) ?? new PFROrganization {OrganizationId = organizationId};
        }

        /// <summary>An office listed twice under one code is taken once.</summary>
        public IDictionary<string, PFRInspection> GetPfrInspections() =>
            nhibernateService.GetAll<PFRInspection>().Where(inspection => !string.IsNullOrEmpty(inspection.UpfrCode))
                             .GroupBy(inspection => inspection.UpfrCode, StringComparer.OrdinalIgnoreCase)
                             .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
    }
}
