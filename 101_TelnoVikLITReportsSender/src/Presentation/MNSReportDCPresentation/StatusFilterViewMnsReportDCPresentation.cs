/*
 * Supplies the status filters for the FNS reports list. Each override returns one part of the
 * shared MnsReportStatusFilters.Instance: its descriptions, its unread filters, or its All filter
 * as the root.
 */
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    internal class StatusFilterViewMnsReportDCPresentation : StatusFilterViewDCPresentation
    {
        public override IEnumerable<FilterDescription> GetFilterDescriptions()
        {
            return filters.Descriptions;
        }

        public override IEnumerable<IFilter> GetUnreadFilters()
        {
            return filters.Unread;
        }

        public override IFilter GetRootFilter()
        {
            return filters.All;
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so the overrides never see this
        /// field as null.
        /// </summary>
        private readonly MnsReportStatusFilters filters = MnsReportStatusFilters.Instance;
    }
}
