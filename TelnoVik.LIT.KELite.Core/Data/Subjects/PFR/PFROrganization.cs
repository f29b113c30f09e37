using System;
using System.Linq;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.DBHelpers;

namespace TelnoVik.LIT.KELite.Core.Data.Subjects.PFR
{
    /// <summary>An organization as the pension fund knows it: its registration numbers, office and agreement.</summary>
    public interface IPFROrganization
    {
        Guid Id { get; }
        Guid OrganizationId { get; }
        string Inn { get; }
        string Kpp { get; }
        string Title { get; }
        string[] RegNumbers { get; }
        string UpfrCode { get; }
        string AgreementNumber { get; }
        /// <summary>The agreement's date; the database's least date when there is none.</summary>
        DateTime AgreementDateTime { get; }
        Certificate ChiefCertificate { get; }
        bool NeedsRegistration { get; }
        string WhyNeedsRegistration { get; }
        IAccount GetAccount();
    }

    /// <summary>A persisted pension-fund organization of an account (table PfrOrganizations).</summary>
    public class PFROrganization : AccountSubject, IPFROrganization
    {
        public PFROrganization()
        {
            AgreementDateTime = DbDateTime.MinValue;
        }

        /// <summary>The registration numbers, comma separated (column RegNumbers).</summary>
        public virtual string RegNumbersText { get; set; }
        public virtual string UpfrCode { get; set; }
        public virtual string AgreementNumber { get; set; }
        public virtual DateTime AgreementDateTime { get; set; }
        public virtual byte[] ChiefCertificateData { get; set; }
        public virtual bool NeedsRegistration { get; set; }
        public virtual string WhyNeedsRegistration { get; set; }

        public virtual string[] RegNumbers
        {
            get => string.IsNullOrEmpty(RegNumbersText) ? new string[0] : RegNumbersText.Split(',').Select(number => number.Trim()).ToArray();
            set => RegNumbersText = value == null ? null : string.Join(",", value);
        }

        public virtual Certificate ChiefCertificate => Certificate.Deserialize(ChiefCertificateData);
    }
}
