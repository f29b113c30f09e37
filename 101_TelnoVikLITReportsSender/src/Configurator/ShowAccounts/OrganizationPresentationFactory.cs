/*
 * Builds OrganizationPresentation objects from stored organizations. Each Create overload first
 * produces PFR details, either from a suitable PFR organization or from a single registration
 * number. It then produces FSS and SFR details from the organization. CreatePresentation combines
 * these with the head flag and signing certificate taken from the organization and its account. A
 * detail whose certificate or source record is absent becomes null.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using System;

    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.DBHelpers;
    using TelnoVik.LIT.KELite.Core.Data.Subjects;
    using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
    using TelnoVik.LIT.KELite.Core.Service.Organizations;
    using TelnoVik.LIT.KELite.Tools.Extensions;

    using log4net;

    public class OrganizationPresentationFactory : IOrganizationPresentationFactory
	{
		public IOrganizationPresentation Create(IOrganization organization)
		{
			// FindSuitablePfrOrganization picks the PFR organization; a null result leaves the
			// presentation without PFR details.
			var suitablePfrOrg = organization.FindSuitablePfrOrganization();
			return Create(organization, suitablePfrOrg);
		}
		public IOrganizationPresentation Create(IOrganization org, IPFROrganization pfrOrgSuitable)
		{
			var pfrInfo = CreateOrganizationPfrInfoFor(pfrOrgSuitable);
			var fssInfo = CreateOrganizationFssInfoFor(org);
			var sfrInfo = CreateOrganizationSfrInfoFor(org);
			return CreatePresentation(org, pfrInfo, fssInfo, sfrInfo);
		}
		public IOrganizationPresentation Create(IOrganization org, string regNumber)
		{
			// Rejects a null organization before any details are built.
			if(org == null)
				throw new ArgumentNullException("org");
			var pfrInfo = CreateOrganizationPfrInfoFor(org, regNumber);
			var fssInfo = CreateOrganizationFssInfoFor(org);
			var sfrInfo = CreateOrganizationSfrInfoFor(org);
			return CreatePresentation(org, pfrInfo, fssInfo, sfrInfo);
		}

		private OrganizationPresentation CreatePresentation(IOrganization org, OrganizationPfrInfo pfrInfo, OrganizationFssInfo fssInfo, OrganizationSfrInfo sfrInfo)
		{
			var account = org.GetAccount();
			var headOrg = account.FindHeadOrganization();

			// Head status comes from comparing the organization with the account's head
			// organization through Equals; if the account has no head organization, the result is
			// false.
			var isHead = headOrg != null && headOrg.Equals(org);
			// Certificates are converted with GetX509Certificate only when present; an absent one
			// stays null.
			var signCertificate = org.SignCertificate == null ? null : org.SignCertificate.GetX509Certificate();
			return new OrganizationPresentation(
				account,
				isHead,
				org.Id,
				org.OrganizationId,
				org.Inn,
				org.Kpp,
				org.Title,
				signCertificate,
				pfrInfo,
				fssInfo,
				org.Okpo,
				org.StatInspection,
				sfrInfo);
		}

		#region FSS

		private OrganizationFssInfo CreateOrganizationFssInfoFor(IOrganization org)
		{
			// Without an FSS certificate no FSS details are produced, even if a registration
			// number exists. A certificate with a null number gets an empty string instead.
			if(org.FssCertificate == null)
				return null;
			return new OrganizationFssInfo(org.FssRegNumber ?? string.Empty, org.FssCertificate.GetX509Certificate());
		}

		#endregion

		#region SFR

		private OrganizationSfrInfo CreateOrganizationSfrInfoFor(IOrganization org)
		{
			if(org.SfrCertificate != null)
				return new OrganizationSfrInfo(org.SfrCertificate.GetX509Certificate());
			return null;
		}

		#endregion

		#region PFR

		private OrganizationPfrInfo CreateOrganizationPfrInfoFor(IPFROrganization pfrOrg)
		{
			if(pfrOrg == null)
				return null;
			var organizationId = pfrOrg.OrganizationId;
			bool needsRegistration = pfrOrg.NeedsRegistration;
			string whyNeedsRegistration = pfrOrg.WhyNeedsRegistration;
			string[] regNumbers = pfrOrg.RegNumbers;
			string upfrCode = pfrOrg.UpfrCode;
			string agreementNumber = pfrOrg.AgreementNumber;
			// When IsMinimunDb is true for the stored agreement date, AgreementDate becomes null
			// rather than that value.
			DateTime? agreementDateTime = pfrOrg.AgreementDateTime.IsMinimunDb() ? (DateTime?)null : pfrOrg.AgreementDateTime;
			return new OrganizationPfrInfo(
				organizationId,
				needsRegistration,
				whyNeedsRegistration,
				regNumbers,
				upfrCode,
				agreementNumber,
				agreementDateTime,
				pfrOrg.ChiefCertificate == null ? null : pfrOrg.ChiefCertificate.GetX509Certificate());
		}

		private OrganizationPfrInfo CreateOrganizationPfrInfoFor(IOrganization org, string regNumber)
		{
			// Only the id and one number are set; status, UPFR code, agreement and chief
			// certificate stay at their defaults.
			return new OrganizationPfrInfo(org.OrganizationId, regNumber);
		}

		#endregion
	}
}
