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

        /// <summary>Writes the organization's registration (its name, INN, KPP and agreement) into its pension-fund record.</summary>
        void UpdatePfrOrganization(PFROrganization pfrOrganization, Data.DocumentCirculations.PFRReport.Registration.Organization registration);
    }

    public interface IWarrantManager
    {
        /// <summary>The record of the organization's warrant kept here; null when the program keeps none (the service's holds).</summary>
        Data.DocumentCirculations.Fns534.WarrantDBCacheItem FindWarrantInfoLocal(IOrganization organization);

        /// <summary>Keeps the record in place of the organization's earlier one.</summary>
        void SaveWarrantInfoLocal(Data.DocumentCirculations.Fns534.WarrantDBCacheItem warrantInfo);

        void RemoveIfExists(IOrganization organization);
    }

    public interface IKELiteDocumentsCreator
    {
        /// <summary>The tax document the file's content is, read with the properties the program knows of it.</summary>
        TelnoVik.Formats.Fns.FnsDocument GetKELiteFnsDocument(byte[] content, KELiteInputProperties inputProperties);
    }

    public interface IFnsReportConstraintsChecker
    {
        /// <summary>Throws AddDocumentErrorException, telling the problems, when the report's files have any.</summary>
        void CheckReportFilesGroupProblems(Data.DocumentCirculations.Fns534.ReportFilesGroup group);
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

        public void UpdatePfrOrganization(PFROrganization pfrOrganization, Data.DocumentCirculations.PFRReport.Registration.Organization registration)
        {
            if (registration == null) throw new ArgumentNullException(nameof(registration));
            registration.ApplyTo(pfrOrganization);
        }

        /// <summary>An office listed twice under one code is taken once.</summary>
        public IDictionary<string, PFRInspection> GetPfrInspections() =>
            nhibernateService.GetAll<PFRInspection>().Where(inspection => !string.IsNullOrEmpty(inspection.UpfrCode))
                             .GroupBy(inspection => inspection.UpfrCode, StringComparer.OrdinalIgnoreCase)
                             .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
    }
}

namespace TelnoVik.LIT.KELite.Core.Service.Manager
{
    using System.Linq;
    using TelnoVik.Formats.Fns;
    using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
    using TelnoVik.LIT.KELite.Core.Service.Formats;
    using TelnoVik.LIT.KELite.Core.Service.NH;
    using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
    using TelnoVik.LIT.KELite.Core.Tool.ReportAttachments;
    using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

    /// <summary>Works in the session of the session container it is taken from.</summary>
    public class WarrantManager : IWarrantManager
    {
        private readonly INHibernateService nhibernateService;
        private readonly ICertificateHelper certificateHelper = new CertificateHelper();

        public WarrantManager(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public WarrantDBCacheItem FindWarrantInfoLocal(IOrganization organization) =>
            Records(organization ?? throw new ArgumentNullException(nameof(organization))).OrderByDescending(record => record.CreateTime).FirstOrDefault();

        /// <summary>
        /// A warrant's file is no use to an organization whose signing certificate is a person's (OrgWithPersonSignCertificateWarrantSavingException):
        /// such an organization needs the electronic warrant.
        /// </summary>
        public void SaveWarrantInfoLocal(WarrantDBCacheItem warrantInfo)
        {
            if (warrantInfo == null) throw new ArgumentNullException(nameof(warrantInfo));
            var organization = nhibernateService.Get<Organization>(warrantInfo.OrganizationId) ??
                               throw new KeyNotFoundException($"Организация {warrantInfo.OrganizationId} не найдена в базе данных");
            if (warrantInfo.NeedWarrantFlag && organization.SignCertificate != null && !certificateHelper.IsLegalEntityOrIndividualBusinessman(organization.SignCertificate))
                throw new OrgWithPersonSignCertificateWarrantSavingException(organization);
            RemoveIfExists(organization);
            nhibernateService.SaveOrUpdate(warrantInfo);
        }

        public void RemoveIfExists(IOrganization organization)
        {
            foreach (var record in Records(organization ?? throw new ArgumentNullException(nameof(organization))))
                nhibernateService.Delete(record);
        }

        private IEnumerable<WarrantDBCacheItem> Records(IOrganization organization) =>
            nhibernateService.GetAll<WarrantDBCacheItem>().Where(record => record.OrganizationId == organization.Id).ToList();
    }

    public class KELiteDocumentsCreator : IKELiteDocumentsCreator
    {
        private readonly FormatsReader formatsReader;

        public KELiteDocumentsCreator(FormatsReader formatsReader)
        {
            this.formatsReader = formatsReader ?? throw new ArgumentNullException(nameof(formatsReader));
        }

        public FnsDocument GetKELiteFnsDocument(byte[] content, KELiteInputProperties inputProperties) => formatsReader.ReadFnsDocument(content, inputProperties);
    }

    public class FnsReportConstraintsChecker : IFnsReportConstraintsChecker
    {
        public void CheckReportFilesGroupProblems(ReportFilesGroup group)
        {
            if (group == null) throw new ArgumentNullException(nameof(group));
            if (group.FileProblems.Count == 0)
                return;
            throw new AddDocumentErrorException($"Отчёт {group.ReportFormname} не добавлен: с файлами отчёта есть ошибки.",
                                                string.Join(Environment.NewLine, group.FileProblems.Select(Describe)));
        }

        private static string Describe(ReportFilesProblem problem)
        {
            switch (problem.ProblemType)
            {
                case ReportFilesProblemType.NotFoundAttachment:
                    return $"Не найдено приложение ({problem.AttachmentType}) {problem.FileName}.";
                case ReportFilesProblemType.NeedsAttention:
                    return $"Приложению ({problem.AttachmentType}) {problem.FileName} соответствует несколько файлов.";
                case ReportFilesProblemType.NotAReportAttachment:
                    return $"Файл {problem.FileName} не указан в отчёте как приложение.";
                case ReportFilesProblemType.NoXmlReportForNdsAttachment:
                    return $"Для файла {problem.FileName} нет отчёта в формате XML.";
                default:
                    throw new ArgumentOutOfRangeException(nameof(problem), problem.ProblemType, null);
            }
        }
    }
}
