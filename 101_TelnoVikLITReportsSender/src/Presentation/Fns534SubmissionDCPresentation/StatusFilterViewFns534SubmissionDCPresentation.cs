/*
 * Supplies the status filter panel for submissions by returning the prebuilt description, unread
 * and root (All) filters from Fns534SubmissionStatusFilters on every call.
 */
using System.Collections.Generic;

using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
	public class StatusFilterViewFns534SubmissionDCPresentation : StatusFilterViewDCPresentation
	{
		public override IEnumerable<FilterDescription> GetFilterDescriptions()
		{
			return Fns534SubmissionStatusFilters.Descriptions;
		}

		public override IEnumerable<IFilter> GetUnreadFilters()
		{
			return Fns534SubmissionStatusFilters.Unread;
		}

		public override IFilter GetRootFilter()
		{
			return Fns534SubmissionStatusFilters.All;
		}
	}
}
