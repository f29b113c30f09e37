/*
 * Groups submissions by organization, keyed by INN and KPP joined with a hyphen, and builds the
 * organization's display title from that key.
 */
using System;

using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fns534Submission;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
	internal class OrganizationFilterFns534SubmissionDCPresentation : OrganizationFilterDCPresentation
	{
		public override string GetOrganizationKey(IDCViewDescriptor dc)
		{
			if (dc == null)
				throw new ArgumentNullException("dc");
			// A descriptor of another type throws InvalidCastException here, not the
			// ArgumentNullException above.
			var fns534DC = (IFns534SubmissionDCViewDescriptor)dc;
			return TextHelper.Join("-", fns534DC.SubmissionInn, fns534DC.SubmissionKpp);
		}

		public override string GetOrganizationTitle(IDCViewDescriptor dc)
		{
			if (dc == null)
				throw new ArgumentNullException("dc");
			var key = GetOrganizationKey(dc);
			// Returns empty unless both the key and the organization title are non-empty. For key
			// A-B and title X, the result is "A-B (X)".
			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(dc.OrganizationTitle))
				return string.Empty;
			return key + " (" + dc.OrganizationTitle + ")";
		}

		public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
		{
			if (dc == null)
				throw new ArgumentNullException("dc");
			return !string.IsNullOrEmpty(dc.OrganizationId);
		}
	}
}
