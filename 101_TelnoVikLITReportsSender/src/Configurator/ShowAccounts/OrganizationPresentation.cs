/*
 * Display model of one organization of an account. It holds the identity ids, INN and KPP, title,
 * head flag, signing certificate, PFR, FSS and SFR details, and statistics codes. The constructor
 * turns a missing OKPO or statistics inspection into an empty string and derives the PFR
 * representation from the PFR details. CreateCopy and CreateNew both go through the constructor,
 * so they keep those rules. Equality and hashing cover every stored field except the derived
 * representation, while CompareTo orders by title alone.
 */
using System;
using System.Linq;

using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    internal class OrganizationPresentation : IOrganizationPresentation, IInnKppProvider, IComparable, IEquatable<OrganizationPresentation>
    {
        public OrganizationPresentation(IAccount account,
                                        bool isHead,
                                        Guid orgInternalId,
                                        Guid orgId,
                                        string inn,
                                        string kpp,
                                        string title,
                                        Certificate signCertificate,
                                        OrganizationPfrInfo pfrInfo,
                                        OrganizationFssInfo fssInfo,
                                        string okpo,
                                        string statInspection,
                                        OrganizationSfrInfo sfrInfo)
        {
            Account = account;
            IsHead = isHead;
            OrgInternalId = orgInternalId;
            OrgId = orgId;
            Inn = inn;
            Kpp = kpp;
            // Null becomes an empty string, so copies and new organizations never expose null
            // here, and equality treats a null input and an empty one the same.
            Okpo = okpo ?? string.Empty;
            StatInspection = statInspection ?? string.Empty;
            Title = title;
            SignCertificate = signCertificate;
            PfrInfo = pfrInfo;
            // Recomputed on every construction, so it always matches PfrInfo, including in copies.
            PfrInfoRepresentation = OrganizationPfrInfoRepresentation.Create(pfrInfo);
            FssInfo = fssInfo;
            SfrInfo = sfrInfo;
        }

        /// <summary>
        /// Keeps the account, ids, head flag, INN, KPP, title and statistics codes, and swaps in
        /// the new PFR, FSS and SFR details and signing certificate; the original is not changed.
        /// </summary>
        public IOrganizationPresentation CreateCopy(OrganizationPfrInfo pfrInfo,
                                                    OrganizationFssInfo fssInfo,
                                                    Certificate signCertificate,
                                                    OrganizationSfrInfo sfrInfo)
        {
            return new OrganizationPresentation(
                Account,
                IsHead,
                OrgInternalId,
                OrgId,
                Inn,
                Kpp,
                Title,
                signCertificate,
                pfrInfo,
                fssInfo,
                Okpo,
                StatInspection,
                sfrInfo);
        }

        public string Inn { get; private set; }
        public string Kpp { get; private set; }
        /// <summary>
        /// Builds a new InnKpp value from the current INN and KPP on each call.
        /// </summary>
        public InnKpp GetInnKpp() => new InnKpp(Inn, Kpp);
        public bool IsHead { get; private set; }
        public IAccount Account { get; private set; }
        public Guid OrgInternalId { get; private set; }
        public Guid OrgId { get; private set; }
        public OrganizationSfrInfo SfrInfo { get; }
        public string Title { get; private set; }
        public Certificate SignCertificate { get; private set; }

        public OrganizationPfrInfo PfrInfo { get; private set; }

        public OrganizationPfrInfoRepresentation PfrInfoRepresentation { get; private set; }

        public string PfrRegNumbers
        {
            get
            {
                // Without PFR details this returns an empty string; otherwise the numbers are
                // joined, so ["1", "2"] reads "1, 2".
                if(PfrInfo == null)
                    return "";
                return string.Join(", ", PfrInfo.RegNumbers);
            }
        }

        public OrganizationFssInfo FssInfo { get; private set; }

        public string FssRegNumber
        {
            get
            {
                // Empty string when there are no FSS details.
                if(FssInfo == null)
                    return "";
                return FssInfo.RegNumber;
            }
        }
        public string Okpo { get; private set; }
        public string StatInspection { get; private set; }

        /// <summary>
        /// Creates an organization that is not yet registered: both ids are Guid.Empty, it is not
        /// head, and it has no certificate and no PFR, FSS or SFR details. OKPO and inspection
        /// become empty strings.
        /// </summary>
        public static IOrganizationPresentation CreateNew(IAccount account, string inn, string kpp, string title)
        {
            return new OrganizationPresentation(account, false, Guid.Empty, Guid.Empty, inn, kpp, title, null, null, null, null, null, null);
        }

        #region Members

        public bool Equals(OrganizationPresentation other)
        {
            if(other == null)
            {
                return false;
            }
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            // Every stored field takes part. PfrInfoRepresentation is left out because it is
            // derived from PfrInfo. Nested details use their own value equality.
            return Equals(other.Inn, Inn) && Equals(other.Kpp, Kpp) && other.IsHead.Equals(IsHead) && Equals(other.Account, Account) && Equals(other.OrgInternalId, OrgInternalId) && Equals(other.OrgId, OrgId) && Equals(other.Title, Title) && Equals(other.SignCertificate, SignCertificate) && Equals(other.PfrInfo, PfrInfo) && Equals(other.FssInfo, FssInfo) && Equals(other.StatInspection, StatInspection) && Equals(other.Okpo, Okpo) && Equals(other.SfrInfo, SfrInfo);
        }

        /// <summary>
        /// Titles are compared case-insensitively under the current culture, so "alpha" and "Alpha"
        /// compare as 0. Anything that is not an IOrganizationPresentation, including null, makes
        /// this instance sort first.
        /// </summary>
        public int CompareTo(object other)
        {
            var otherOrg = other as IOrganizationPresentation;
            if(otherOrg == null)
                return -1;
            return string.Compare(Title, otherOrg.Title, StringComparison.CurrentCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            if(ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match is required, so objects of other IOrganizationPresentation types
            // never equal this one.
            if(obj.GetType() != typeof(OrganizationPresentation))
            {
                return false;
            }
            return Equals((OrganizationPresentation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same fields as Equals, each folded in as result * 397 XOR its hash with
                // null as 0, so equal instances produce the same hash.
                int result = Inn != null ? Inn.GetHashCode() : 0;
                result = (result * 397) ^ (Kpp != null ? Kpp.GetHashCode() : 0);
                result = (result * 397) ^ IsHead.GetHashCode();
                result = (result * 397) ^ (Account != null ? Account.GetHashCode() : 0);
                result = (result * 397) ^ OrgInternalId.GetHashCode();
                result = (result * 397) ^ OrgId.GetHashCode();
                result = (result * 397) ^ (Title != null ? Title.GetHashCode() : 0);
                result = (result * 397) ^ (SignCertificate != null ? SignCertificate.GetHashCode() : 0);
                result = (result * 397) ^ (Okpo != null ? Okpo.GetHashCode() : 0);
                result = (result * 397) ^ (StatInspection != null ? StatInspection.GetHashCode() : 0);
                result = (result * 397) ^ (PfrInfo != null ? PfrInfo.GetHashCode() : 0);
                result = (result * 397) ^ (FssInfo != null ? FssInfo.GetHashCode() : 0);
                result = (result * 397) ^ (SfrInfo != null ? SfrInfo.GetHashCode() : 0);
                return result;
            }
        }
		#endregion
	}
}
