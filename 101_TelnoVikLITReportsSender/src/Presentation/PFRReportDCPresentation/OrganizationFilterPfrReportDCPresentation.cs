/*
 * Gives the organization filter a key and a title for PFR reports, based on the PFR registration
 * number, with a null number treated as empty. Each method that casts to IPfrDCViewDescriptor
 * throws on any other descriptor type.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Pfr;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
	internal class OrganizationFilterPfrReportDCPresentation : OrganizationFilterDCPresentation
	{
		[NotNull]
		public override string GetOrganizationKey(IDCViewDescriptor dc)
		{
			var pfrDcViewDescriptor = (IPfrDCViewDescriptor)dc;
			return pfrDcViewDescriptor.PfrRegistrationNumber ?? string.Empty;
		}

		[NotNull]
		public override string GetOrganizationTitle(IDCViewDescriptor dc)
		{
			// A descriptor with no OrganizationId gets an empty title. Otherwise, registration
			// number 123 and title Alpha give "123 (Alpha)".
			if (string.IsNullOrEmpty(dc.OrganizationId))
				return string.Empty;
			var pfrDcViewDescriptor = (IPfrDCViewDescriptor)dc;
			return (pfrDcViewDescriptor.PfrRegistrationNumber ?? string.Empty) + " (" + pfrDcViewDescriptor.OrganizationTitle + ")";
		}

		public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
		{
			return !string.IsNullOrEmpty(dc.OrganizationId);
		}
	}
}
