/*
 * Supplies the status filter tree of the statistics report list from StatReportStatusFilters: the
 * filter descriptions, the filters counted as unread, and the All filter as the root.
 */
using System.Collections.Generic;

using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation
{
    public class StatusFilterViewStatReportDCPresentation : StatusFilterViewDCPresentation
    {
        public override IEnumerable<FilterDescription> GetFilterDescriptions()
        {
            return StatReportStatusFilters.Descriptions;
        }

        public override IEnumerable<IFilter> GetUnreadFilters()
        {
            return StatReportStatusFilters.Unread;
        }

        public override IFilter GetRootFilter()
        {
            return StatReportStatusFilters.All;
        }
    }
}
