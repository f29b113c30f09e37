// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Registration: an organization's registration for
// reporting to the pension fund (the agreement's data), and the certificate it signs its reports with.
using System;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Registration
{
    /// <summary>What the agreement with the pension fund gives an organization: its numbers, office and chief's certificate.</summary>
    public class DataFromAgreement
    {
        public string[] RegNumbers { get; set; }
        public string UpfrCode { get; set; }
        /// <summary>The chief's certificate, serialized.</summary>
        public byte[] ChiefCertificate { get; set; }
        public DateTime AgreementDate { get; set; }
        public string AgreementNumber { get; set; }

        /// <summary>Writes the agreement's data into the organization's pension fund record.</summary>
        public void ApplyTo(PFROrganization pfrOrganization)
        {
            if (pfrOrganization == null) throw new ArgumentNullException(nameof(pfrOrganization));
            pfrOrganization.RegNumbers = RegNumbers;
            pfrOrganization.UpfrCode = UpfrCode;
            pfrOrganization.ChiefCertificateData = ChiefCertificate;
            pfrOrganization.AgreementDateTime = AgreementDate;
            pfrOrganization.AgreementNumber = AgreementNumber;
        }
    }

    /// <summary>An organization as it is registered for reporting to the pension fund.</summary>
    public class Organization
    {
        public Guid OrganizationId { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string OrganizationName { get; set; }
        public DataFromAgreement DataFromAgreement { get; set; }

        /// <summary>Writes the registration into the organization's pension fund record: its name, INN, KPP and the agreement.</summary>
        public void ApplyTo(PFROrganization pfrOrganization)
        {
            if (pfrOrganization == null) throw new ArgumentNullException(nameof(pfrOrganization));
            pfrOrganization.OrganizationId = OrganizationId;
            pfrOrganization.Inn = Inn;
            pfrOrganization.Kpp = Kpp;
            pfrOrganization.Title = OrganizationName;
            DataFromAgreement?.ApplyTo(pfrOrganization);
        }
    }

    /// <summary>Keeps the certificate an organization of the account signs its reports with.</summary>
    public interface ISignCertificateSaver
    {
        void Save(Guid organizationId, Certificate signCertificate, IAccount account);
    }

    /// <summary>Writes the certificate to the account's organization (by its id in the database), in the caller's session.</summary>
    public class SignCertificateSaver : ISignCertificateSaver
    {
        private readonly INHibernateService nhibernateService;

        public SignCertificateSaver(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public void Save(Guid organizationId, Certificate signCertificate, IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            var organization = nhibernateService.Get<Subjects.Organization>(organizationId);
            if (organization == null || organization.Account?.Id != account.Id)
                throw new ArgumentException($"У учетной записи {account.Title} нет организации {organizationId}", nameof(organizationId));
            organization.SignCertificateData = signCertificate?.Serialize();
            nhibernateService.SaveOrUpdate(organization);
        }
    }
}
