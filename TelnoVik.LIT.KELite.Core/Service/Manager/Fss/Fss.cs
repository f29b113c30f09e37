// TelnoVik.LIT.KELite.Core.Service.Manager.Fss: the organizations' requisites at the social insurance fund (FSS): their
// registration number and the certificate they sign their reports there with, found in the user's certificate store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

namespace TelnoVik.LIT.KELite.Core.Service.Manager.Fss
{
    public class FssManager : IFssSubjectManager
    {
        /// <summary>The organization (its id in the program's database) of an FSS docflow.</summary>
        public static readonly Field OrganizationDbIdField = new Field(typeof(DC), "Organization.Id", typeof(Guid));

        public void UpdateOrganizationFssInformation(Organization organization, string fssRegNumber, Certificate fssCertificate)
        {
            if (organization == null) throw new ArgumentNullException(nameof(organization));
            organization.FssRegNumber = string.IsNullOrWhiteSpace(fssRegNumber) ? null : fssRegNumber.Trim();
            organization.FssCertificateData = fssCertificate?.Serialize();
        }
    }

    /// <summary>The certificates of the user's personal store (Mono's X509Store on this machine) that have their private key.</summary>
    public class CertificatesStore
    {
        public Certificate[] GetCertificates()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Cast<X509Certificate2>().Where(certificate => certificate.HasPrivateKey)
                            .Select(certificate => new Certificate(certificate)).ToArray();
            }
        }
    }

    public interface IFssValidator
    {
        /// <summary>Whether the certificate is the organization's: its INN (and KPP, when the certificate names one) are the organization's.</summary>
        bool FssCertificateMatchInn(Certificate certificate, InnKpp organizationInnKpp);
    }

    public class FssValidator : IFssValidator
    {
        private readonly ICertificateHelper certificateHelper;

        public FssValidator(ICertificateHelper certificateHelper)
        {
            this.certificateHelper = certificateHelper ?? throw new ArgumentNullException(nameof(certificateHelper));
        }

        public bool FssCertificateMatchInn(Certificate certificate, InnKpp organizationInnKpp)
        {
            if (certificate == null || organizationInnKpp == null)
                return false;
            var owner = certificateHelper.FindInnKpp(certificate);
            return owner != null && owner.Inn == organizationInnKpp.Inn &&
                   (string.IsNullOrEmpty(owner.Kpp) || string.IsNullOrEmpty(organizationInnKpp.Kpp) || owner.Kpp == organizationInnKpp.Kpp);
        }
    }

    /// <summary>
    /// Gives the organizations of the accounts that have no working FSS certificate one of the store: a valid certificate of
    /// the organization, the one of its FSS registration number first, the latest to expire.
    /// </summary>
    public class FssCertificateAssigner
    {
        private readonly INHibernateService nhibernateService;
        private readonly IFssSubjectManager fssSubjectManager;
        private readonly IOrganizationsManager organizationsManager;
        private readonly ICertificateHelper certificateHelper = new CertificateHelper();

        public FssCertificateAssigner(INHibernateService nhibernateService, IFssSubjectManager fssSubjectManager, IOrganizationsManager organizationsManager)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
            this.fssSubjectManager = fssSubjectManager ?? throw new ArgumentNullException(nameof(fssSubjectManager));
            this.organizationsManager = organizationsManager ?? throw new ArgumentNullException(nameof(organizationsManager));
        }

        /// <summary>The organizations given a certificate, by their INN and KPP, with the certificate and how it was found.</summary>
        public Dictionary<InnKpp, CertificateTag> AssignCertificates(IAccount[] accounts, CertificatesStore store)
        {
            var now = DateTime.Now;
            var validator = new FssValidator(certificateHelper);
            var certificates = store.GetCertificates().Where(certificate => certificate.ValidFrom <= now && now < certificate.ValidTo).ToList();
            var assigned = new Dictionary<InnKpp, CertificateTag>();
            foreach (var organization in accounts.SelectMany(organizationsManager.GetOrganizations))
            {
                if (organization.FssCertificate != null && organization.FssCertificate.ValidTo > now)
                    continue;
                var own = certificates.Where(certificate => validator.FssCertificateMatchInn(certificate, organization.GetInnKpp())).OrderByDescending(certificate => certificate.ValidTo).ToList();
                var byRegNumber = own.FirstOrDefault(certificate => !string.IsNullOrEmpty(organization.FssRegNumber) && certificateHelper.FindFssRegNumber(certificate) == organization.FssRegNumber);
                var chosen = byRegNumber ?? own.FirstOrDefault();
                if (chosen == null)
                    continue;
                fssSubjectManager.UpdateOrganizationFssInformation(organization, organization.FssRegNumber ?? certificateHelper.FindFssRegNumber(chosen), chosen);
                nhibernateService.SaveOrUpdate(organization);
                assigned[organization.GetInnKpp()] = new CertificateTag(chosen, byRegNumber != null ? "рег. номер ФСС" : "ИНН организации");
            }
            return assigned;
        }

        public class CertificateTag
        {
            public CertificateTag(Certificate certificate, string tag)
            {
                Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
                Tag = tag;
            }

            public Certificate Certificate { get; }

            /// <summary>How the certificate was found.</summary>
            public string Tag { get; }
        }
    }
}
