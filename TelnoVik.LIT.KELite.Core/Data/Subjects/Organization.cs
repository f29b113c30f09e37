/*
 * Keeps an account's organization: its statistics codes, whether it is the head one, and three
 * certificates stored as raw bytes. Each certificate property deserializes its stored bytes anew
 * on every read. FindSuitablePfrOrganization looks up the matching pension-fund organization among
 * those of the same account. It first matches by the service's organization id and falls back to
 * an equal INN/KPP pair. The static Field objects describe the Id, Inn, Kpp and Title properties
 * by owner type, name and value type.
 */
using System;
using System.Linq;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data.Subjects
{
    /// <summary>A persisted organization of an account (table Organizations).</summary>
    public class Organization : AccountSubject, IOrganization
    {
        public static readonly Field IdField = new Field(typeof(Organization), nameof(Id), typeof(Guid));
        public static readonly Field InnField = new Field(typeof(Organization), nameof(Inn), typeof(string));
        public static readonly Field KppField = new Field(typeof(Organization), nameof(Kpp), typeof(string));
        public static readonly Field TitleField = new Field(typeof(Organization), nameof(Title), typeof(string));

        public virtual string Okpo { get; set; }
        public virtual string StatInspection { get; set; }
        public virtual bool IsHead { get; set; }
        public virtual byte[] SignCertificateData { get; set; }
        public virtual string FssRegNumber { get; set; }
        public virtual byte[] FssCertificateData { get; set; }
        public virtual byte[] SfrCertificateData { get; set; }

        /// <summary>
        /// Every read deserializes the bytes again, so a new value in SignCertificateData shows at
        /// the next read.
        /// </summary>
        public virtual Certificate SignCertificate => Certificate.Deserialize(SignCertificateData);
        public virtual Certificate FssCertificate => Certificate.Deserialize(FssCertificateData);
        public virtual Certificate SfrCertificate => Certificate.Deserialize(SfrCertificateData);

        /// <summary>
        /// A match by OrganizationId wins over any INN/KPP match; the result is null when neither
        /// matches.
        /// </summary>
        public virtual IPFROrganization FindSuitablePfrOrganization()
        {
            // With no account the array is empty, so the lookup gives null instead of throwing.
            var pfrOrganizations = Account?.PfrOrganizations.GetAll() ?? new PFROrganization[0];
            return pfrOrganizations.FirstOrDefault(pfr => pfr.OrganizationId == OrganizationId) ??
                   pfrOrganizations.FirstOrDefault(pfr => pfr.GetInnKpp().Equals(GetInnKpp()));
        }

        public override string ToString() => Title + " (" + GetInnKpp() + ")";
    }
}
