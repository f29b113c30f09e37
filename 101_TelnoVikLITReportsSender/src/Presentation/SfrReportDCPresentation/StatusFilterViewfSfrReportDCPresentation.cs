/*
 * Supplies the status filter tree of the SFR report list from SfrReportStatusFilters: the filter
 * descriptions, the filters counted as unread, and the All filter as the root.
 */
using System.Collections.Generic;

using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    internal class StatusFilterViewfSfrReportDCPresentation : StatusFilterViewDCPresentation
    {
        public override IEnumerable<FilterDescription> GetFilterDescriptions()
        {
            return SfrReportStatusFilters.Descriptions;
        }

        public override IEnumerable<IFilter> GetUnreadFilters()
        {
            return SfrReportStatusFilters.Unread;
        }

        public override IFilter GetRootFilter()
        {
            return SfrReportStatusFilters.All;
        }
    }
}
