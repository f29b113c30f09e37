/*
 * Subclass contract for the status filter panel. It supplies the filter descriptions to show, the
 * filters that count as unread, and the root filter.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public abstract class StatusFilterViewDCPresentation
    {
        [NotNull]
        public abstract IEnumerable<FilterDescription> GetFilterDescriptions();

        [NotNull]
        public abstract IEnumerable<IFilter> GetUnreadFilters();

        [NotNull]
        public abstract IFilter GetRootFilter();
    }
}
