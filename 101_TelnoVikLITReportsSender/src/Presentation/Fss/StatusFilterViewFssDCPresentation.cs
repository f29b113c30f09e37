/*
 * Supplies the status filter view with the static FssStatusFilters collections: the filter
 * descriptions, the unread filters, and All as the root filter.
 */
using System.Collections.Generic;

using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal class StatusFilterViewFssDCPresentation : StatusFilterViewDCPresentation
    {
        public override IEnumerable<FilterDescription> GetFilterDescriptions()
        {
            return FssStatusFilters.Descriptions;
        }

        public override IEnumerable<IFilter> GetUnreadFilters()
        {
            return FssStatusFilters.Unread;
        }

        public override IFilter GetRootFilter()
        {
            return FssStatusFilters.All;
        }
    }
}
