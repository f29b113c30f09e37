/*
 * Supplies the letter status filter tree by returning the shared collections from
 * LetterStatusFilters: the filter descriptions, the unread filters and the root letters filter.
 */
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class StatusFilterViewLetterDCPresentation : StatusFilterViewDCPresentation
    {
        [NotNull]
        public override IEnumerable<FilterDescription> GetFilterDescriptions()
        {
            return LetterStatusFilters.Descriptions;
        }

        [NotNull]
        public override IEnumerable<IFilter> GetUnreadFilters()
        {
            return LetterStatusFilters.Unread;
        }

        [NotNull]
        public override IFilter GetRootFilter()
        {
            return LetterStatusFilters.Letters;
        }
    }
}
