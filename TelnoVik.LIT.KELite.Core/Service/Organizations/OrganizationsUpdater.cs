// TelnoVik.LIT.KELite.Core.Service.Organizations: an account's organizations as the reporting service has them (the KELite
// API's organizations with their requisites and certificates) put among the ones the program keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrSubjectsDetecting;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.DBHelpers;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Service.Organizations
{
    public interface IOrganizationsUpdater
    {
        /// <summary>
        /// Each organization is updated in place (by the service's id) or added, with its pension-fund record when it has
        /// requisites there. When the organizations are all of the account's, those the service no longer has leave it.
        /// </summary>
        void Update(INHibernateService nhibernateService, Account account, IEnumerable<OrganizationDto> organizations, bool allOfAccount);
    }

    public class OrganizationsUpdater : IOrganizationsUpdater
    {
        public void Update(INHibernateService nhibernateService, Account account, IEnumerable<OrganizationDto> organizations, bool allOfAccount)
        {
            if (nhibernateService == null) throw new ArgumentNullException(nameof(nhibernateService));
            if (account == null) throw new ArgumentNullException(nameof(account));
            var fromServer = organizations.ToList();
            foreach (var dto in fromServer)
            {
                account.FnsOrganizations.AddOrUpdate(nhibernateService, account, Fill(account.FnsOrganizations.Find(dto.Id) ?? new Organization(), dto));
                if (dto.PfrRequisites != null)
                {
                    account.PfrOrganizations.AddOrUpdate(nhibernateService, account, Fill(account.PfrOrganizations.Find(dto.Id) ?? new PFROrganization(), dto));
                    // The office of the organization is one the Configurator offers.
                    PfrSubjectsDetector.FindOrAddInspection(nhibernateService, dto.PfrRequisites.UpfrCode);
                }
            }
            if (!allOfAccount)
                return;
            var ids = new HashSet<Guid>(fromServer.Select(dto => dto.Id));
            foreach (var gone in account.Organizations.Where(organization => !ids.Contains(organization.OrganizationId)).ToList())
                Leave(nhibernateService, account.Organizations, gone);
            foreach (var gone in account.PfrOrganizationList.Where(organization => !ids.Contains(organization.OrganizationId)).ToList())
                Leave(nhibernateService, account.PfrOrganizationList, gone);
        }

        /// <summary>The organization stays in the database for the docflows that have it, without an account.</summary>
        private static void Leave<TSubject>(INHibernateService nhibernateService, IList<TSubject> subjects, TSubject gone) where TSubject : AccountSubject
        {
            subjects.Remove(gone);
            gone.Account = null;
            nhibernateService.SaveOrUpdate(gone);
        }

        /// <summary>The requisites of the funds the service does not give keep what the program has.</summary>
        private static Organization Fill(Organization organization, OrganizationDto dto)
        {
            FillSubject(organization, dto);
            organization.IsHead = dto.IsMainOrg;
            organization.SignCertificateData = dto.Certificate?.RawData ?? organization.SignCertificateData;
            organization.Okpo = dto.StatRequisites?.Okpo ?? organization.Okpo;
            organization.StatInspection = dto.StatRequisites?.Togs ?? organization.StatInspection;
            if (dto.FssRequisites != null)
            {
                organization.FssRegNumber = dto.FssRequisites.RegistrationNumber;
                organization.FssCertificateData = dto.FssRequisites.SignCertificate?.RawData ?? organization.FssCertificateData;
            }
            if (dto.SfrRequisites?.SignCertificate != null)
                organization.SfrCertificateData = dto.SfrRequisites.SignCertificate.RawData;
            return organization;
        }

        private static PFROrganization Fill(PFROrganization organization, OrganizationDto dto)
        {
            FillSubject(organization, dto);
            var requisites = dto.PfrRequisites;
            organization.RegNumbers = requisites.RegNumbers ?? new string[0];
            organization.UpfrCode = requisites.UpfrCode;
            organization.AgreementNumber = requisites.AgreementNumber;
            organization.AgreementDateTime = requisites.AgreementDate ?? DbDateTime.MinValue;
            organization.ChiefCertificateData = requisites.ChiefCertificate?.RawData;
            organization.NeedsRegistration = requisites.NeedsRegistration;
            organization.WhyNeedsRegistration = requisites.WhyNeedsRegistration;
            return organization;
        }

        private static void FillSubject(AccountSubject subject, OrganizationDto dto)
        {
            subject.OrganizationId = dto.Id;
            subject.Inn = dto.Inn;
            subject.Kpp = dto.Kpp;
            subject.Title = dto.FullName;
        }
    }
}
