/*
 * Supplies the status filter panel for PFR reports. It returns the ready-made filter descriptions,
 * the unread filters and the all-reports root filter from PfrReportStatusFilters, with no logic of
 * its own.
 */
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
	internal class StatusFilterViewPfrReportDCPresentation : StatusFilterViewDCPresentation
	{
		public override IEnumerable<FilterDescription> GetFilterDescriptions()
		{
			return PfrReportStatusFilters.Descriptions;
		}

		public override IEnumerable<IFilter> GetUnreadFilters()
		{
			return PfrReportStatusFilters.Unread;
		}

		public override IFilter GetRootFilter()
		{
			return PfrReportStatusFilters.All;
		}
	}
}
