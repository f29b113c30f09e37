/*
 * Holds a stored account together with its tax-office organizations and its pension-fund
 * organizations, which are kept in two separate lists. A new account gets a fresh id and two empty
 * lists. The certificate is stored only as bytes: it is deserialized on every read and serialized
 * on every write. The organization accessors wrap those lists, the head organization is looked up
 * among the tax-office ones, and AddOrganization is the way to add one so that its back-reference
 * stays set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.Accounts;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A persisted account (table Accounts) with its organizations.</summary>
    public class Account : IServerAccount
    {
        public Account()
        {
            // The id is made here, so even an unsaved account has one; the protected setter lets
            // it be set again when the account is loaded.
            Id = Guid.NewGuid();
            Organizations = new List<Organization>();
            PfrOrganizationList = new List<PFROrganization>();
        }

        public virtual Guid Id { get; protected set; }
        public virtual string Title { get; set; }
        public virtual string Login { get; set; }
        public virtual string ServerName { get; set; }
        public virtual byte[] CertificateData { get; set; }
        public virtual string MriCode { get; set; }
        public virtual string GroupName { get; set; }
        public virtual bool Disabled { get; set; }
        public virtual Guid AbonentId { get; set; }
        public virtual Guid UserId { get; set; }
        public virtual Guid PortalUserId { get; set; }
        public virtual IList<Organization> Organizations { get; protected set; }
        public virtual IList<PFROrganization> PfrOrganizationList { get; protected set; }

        public virtual Certificate Certificate
        {
            // Each read builds a new object from the bytes, so changing the returned certificate
            // stores nothing until it is assigned back; assigning null clears the bytes.
            get => Certificate.Deserialize(CertificateData);
            set => CertificateData = value?.Serialize();
        }

        /// <summary>
        /// Each call wraps the list in a new collection, and PfrOrganizations below does the same
        /// with its list.
        /// </summary>
        public virtual IOrganizationsAccessor<Organization> FnsOrganizations => new SubjectsCollection<Organization>(Organizations);
        public virtual IOrganizationsAccessor<PFROrganization> PfrOrganizations => new SubjectsCollection<PFROrganization>(PfrOrganizationList);

        public virtual IAccountKey GetAccountKey() => new AccountKey(PortalUserId, AbonentId, UserId);

        /// <summary>
        /// Returns the first organization marked as head in list order, or null when none is.
        /// </summary>
        public virtual IOrganization FindHeadOrganization() => Organizations.FirstOrDefault(organization => organization.IsHead);

        public virtual IOrganization GetHeadOrganization() =>
            FindHeadOrganization() ?? throw new InvalidOperationException($"У учетной записи {Title} нет головной организации");

        /// <summary>
        /// The match goes through InnKpp.Equals on the pair each organization builds, so the result
        /// depends on how that type compares values; the first match wins.
        /// </summary>
        public virtual IOrganization FindOrganization(InnKpp innKpp) => Organizations.FirstOrDefault(organization => organization.GetInnKpp().Equals(innKpp));

        /// <summary>Adds the organization to the account.</summary>
        public virtual void AddOrganization(Organization organization)
        {
            if (organization == null) throw new ArgumentNullException(nameof(organization));
            // The back-reference is set before the organization joins the list, so each
            // organization added here points to this account.
            organization.Account = this;
            Organizations.Add(organization);
        }

        public override string ToString() => Title;
    }
}
