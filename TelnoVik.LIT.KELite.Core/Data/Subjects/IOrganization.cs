using System;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data.Subjects
{
    /// <summary>An organization of an account, kept under the id the reporting service gives it (OrganizationId).</summary>
    public abstract class AccountSubject
    {
        protected AccountSubject()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>The id in the program's database.</summary>
        public virtual Guid Id { get; protected set; }
        /// <summary>The id the reporting service gives the organization.</summary>
        public virtual Guid OrganizationId { get; set; }
        public virtual Account Account { get; set; }
        public virtual string Inn { get; set; }
        public virtual string Kpp { get; set; }
        public virtual string Title { get; set; }

        public virtual IAccount GetAccount() => Account;

        public virtual InnKpp GetInnKpp() => new InnKpp(Inn, Kpp);
    }

    /// <summary>An organization an account reports for to the tax service (and to the funds and statistics).</summary>
    public interface IOrganization
    {
        Guid Id { get; }
        Guid OrganizationId { get; }
        string Inn { get; }
        string Kpp { get; }
        string Title { get; }
        string Okpo { get; }
        /// <summary>The code of the statistics office the organization reports to.</summary>
        string StatInspection { get; }
        bool IsHead { get; }
        Certificate SignCertificate { get; }
        string FssRegNumber { get; }
        Certificate FssCertificate { get; }
        Certificate SfrCertificate { get; }

        IAccount GetAccount();
        InnKpp GetInnKpp();
        /// <summary>The account's pension-fund record of this organization: the one with its id, else the one with its INN and KPP.</summary>
        IPFROrganization FindSuitablePfrOrganization();
    }
}
