/*
 * Defines the letter status filters over LetterDCStatuses, with an Unread array built from all
 * five filters and a Descriptions list exposed through read-only properties. Unlike the report
 * filter classes, the list has two roots, Letters and NewsLetter, each with a null parent, and
 * Incoming, NotSended and Sended sit directly under Letters with no grouping level.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    static internal class LetterStatusFilters
    {
        public static readonly IFilter Letters = new StatusFilter("Письма", ReportsSenderImagesAccessor.ServiceAllLetters, LetterDCStatuses.Letters);
        public static readonly IFilter Incoming = new StatusFilter(ReportsSenderImagesAccessor.StatusIncoming, LetterDCStatuses.Incoming);
        public static readonly IFilter NotSended = new StatusFilter(ReportsSenderImagesAccessor.StatusNotSended, LetterDCStatuses.NotSended);
        public static readonly IFilter Sended = new StatusFilter(ReportsSenderImagesAccessor.StatusSended, LetterDCStatuses.Sended);
        public static readonly IFilter NewsLetter = new StatusFilter(ReportsSenderImagesAccessor.NewsLetter, LetterDCStatuses.NewsLetter);

        /// <summary>
        /// Every filter, the root Letters included, is passed, since there are no grouping filters
        /// to leave out.
        /// </summary>
        private static readonly IFilter[] filtersUnRead = StatusFiltersUtility
            .CreateUnreadFilters(Letters,
                                 Incoming,
                                 NotSended,
                                 Sended,
                                 NewsLetter);

        private static readonly FilterDescription[] filterDescriptions =
            {
                new FilterDescription(Letters, null),
                new FilterDescription(Incoming, Letters),
                new FilterDescription(NotSended, Letters),
                new FilterDescription(Sended, Letters),
                new FilterDescription(NewsLetter, null),
            };

        /// <summary>
        /// Returns the shared array itself, not a copy.
        /// </summary>
        public static IFilter[] Unread {get { return filtersUnRead; }}

        public static FilterDescription[] Descriptions {get { return filterDescriptions; } }
    }
}
