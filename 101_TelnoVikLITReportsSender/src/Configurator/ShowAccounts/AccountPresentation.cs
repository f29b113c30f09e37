/*
 * Wraps an account for display by copying its identity, server, group, certificate, disabled flag
 * and MRI code, and by building a presentation for every organization of the account. The
 * organization list is built once in the constructor. HeadOrganization and the filtered view are
 * derived from it right after, so both reflect that single snapshot. FilterOrganizations later
 * narrows the filtered view in place and leaves the full list untouched.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TelnoVik.LIT.Cryptography;
    using TelnoVik.LIT.KELite.Core;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Service.Container;
    using TelnoVik.LIT.KELite.Core.Utility;
    using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.KELite.Tools.Extensions;
    using TelnoVik.LIT.ReportsSender.Tools;

    using log4net;

    using RoboContainer.Infection;

    public class AccountPresentation
    {
        #region Properties

        public IAccount Account { get; private set; }

        public Guid Id { get; private set; }

        [CanBeNull]
        public string ServerName { get; private set; }

        [CanBeNull]
        public string GroupName { get; private set; }

        [CanBeNull]
        public Certificate Certificate { get; private set; }

		public string CertificateOwner { get; set; }

		public bool Disabled { get; set; }

		public IList<IOrganizationPresentation> Organizations { get; private set; }

		public List<IOrganizationPresentation> OrganizationsFiltered { get; private set; }

		[CanBeNull]
        public IOrganizationPresentation HeadOrganization { get; private set; }

        public string MriCode { get; private set; }

        #endregion Properties
        #region Constructors

        public AccountPresentation(IAccount account)
        {
            Account = account;

            Id = account.Id;
            ServerName = account.ServerName;
            GroupName = account.GroupName;
            Certificate = account.Certificate;
            // The owner name is derived from the certificate at construction and can be
            // overwritten later, as can Disabled.
            CertificateOwner = new CertificateHelper().FindFIO(Certificate);
            Disabled = account.Disabled;
            MriCode = account.MriCode;

            UpdateOrganizations(account);

	        // Null when no organization of the account is marked as head; if several are marked,
	        // the first one in list order wins.
	        HeadOrganization = Organizations.FirstOrDefault(org => org.IsHead);

	        // A separate copy, so filtering never alters Organizations.
	        OrganizationsFiltered = new List<IOrganizationPresentation>(Organizations);
		}
		#endregion Constructors

		#region Methods

		public void FilterOrganizations(Func<IOrganizationPresentation, bool> filter)
		{
			var filtered = Organizations.Where(filter);

			// The same list object is cleared and refilled, so anything holding
			// OrganizationsFiltered sees the new contents. The deferred Where reads Organizations
			// rather than this list, so clearing first does not empty the source.
			OrganizationsFiltered.Clear();
			OrganizationsFiltered.AddRange(filtered);
		}

		private void UpdateOrganizations(IAccount account)
		{
			Organizations = OrganizationsAccordance.GetOrganizationsJoined(account)
													.Select(pair => new OrganizationPresentationFactory().Create(pair.Org, pair.PfrOrg)).ToList();
		}
		#endregion Methods
	}
}
