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
