/*
 * Points the status filter panel of FNS ION circulations at the set in FnsIonReportStatusFilters.
 * It returns that set's descriptions and its unread filters, and uses its All filter as the root
 * of the tree.
 */
using System.Collections.Generic;

using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    internal class StatusFilterViewFnsIonDCPresentation : StatusFilterViewDCPresentation
    {
        public override IEnumerable<FilterDescription> GetFilterDescriptions()
        {
            return FnsIonReportStatusFilters.Descriptions;
        }

        public override IEnumerable<IFilter> GetUnreadFilters()
        {
            return FnsIonReportStatusFilters.Unread;
        }

        public override IFilter GetRootFilter()
        {
            return FnsIonReportStatusFilters.All;
        }
    }
}
