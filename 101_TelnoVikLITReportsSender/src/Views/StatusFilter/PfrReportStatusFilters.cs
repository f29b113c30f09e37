/*
 * Supplies one report type with its status filters, built on CommonDCUIStatuses, along with the
 * Unread list and the parent-child Descriptions tree used to group them. The filter fields
 * initialize first, and the static constructor then builds both arrays from them, which the
 * language guarantees because field initializers finish before the constructor body. Leaf filters
 * sit two levels below All under one of three grouping filters: NotSentService, SentService or
 * ProcessedService.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    internal static class PfrReportStatusFilters
    {
        /// <summary>
        /// Only All is public and writable; the others are internal and readonly, and the arrays
        /// capture whatever instance All holds when the static constructor runs.
        /// </summary>
        public static IFilter All = new StatusFilter("Активные отчеты", ReportsSenderImagesAccessor.ServiceAllReports, CommonDCUIStatuses.All);
        internal static readonly IFilter NotSentService = new StatusFilter("Неотправленные", ReportsSenderImagesAccessor.ServiceChecking, CommonDCUIStatuses.NotSentService);
        internal static readonly IFilter New = new StatusFilter(ReportsSenderImagesAccessor.StatusUnprocessed, CommonDCUIStatuses.New);
        internal static readonly IFilter CheckedErrors = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, CommonDCUIStatuses.CheckedErrors);
        internal static readonly IFilter CheckedWarnings = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedWarnings, CommonDCUIStatuses.CheckedWarnings);
        internal static readonly IFilter CheckedOK = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedOK, CommonDCUIStatuses.CheckedOK);
        internal static readonly IFilter SentService = new StatusFilter("Переданные", ReportsSenderImagesAccessor.ServiceSending, CommonDCUIStatuses.SentService);
        internal static readonly IFilter Sent = new StatusFilter(ReportsSenderImagesAccessor.StatusSending, CommonDCUIStatuses.Sent);
        internal static readonly IFilter Delivered = new StatusFilter(ReportsSenderImagesAccessor.StatusSendWithReceipt, CommonDCUIStatuses.Delivered);
        internal static readonly IFilter ProcessedService = new StatusFilter("Обработанные", ReportsSenderImagesAccessor.StatusProtocol, CommonDCUIStatuses.ProtocolAll);
        internal static readonly IFilter Processed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterPositive, CommonDCUIStatuses.Processed);
        /// <summary>
        /// Built from CommonDCUIStatuses.NotProcessed with the negative protocol image; its parent
        /// is ProcessedService.
        /// </summary>
        internal static readonly IFilter NotProcessed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterNegative, CommonDCUIStatuses.NotProcessed);

        /// <summary>
        /// The private setter lets code inside this class replace the array after startup, unlike a
        /// get-only property.
        /// </summary>
        public static IFilter[] Unread { get; private set; }

        public static FilterDescription[] Descriptions { get; private set; }

        static PfrReportStatusFilters()
        {
            // Nine filters are passed: All plus the eight leaves; the grouping filters are
            // excluded.
            Unread = StatusFiltersUtility
                .CreateUnreadFilters(All,
                                     New,
                                     CheckedErrors,
                                     CheckedWarnings,
                                     CheckedOK,
                                     Sent,
                                     Delivered,
                                     Processed,
                                     NotProcessed);

            // For example NotProcessed points to ProcessedService, which points to All, so it
            // appears two levels below the root.
            Descriptions = new[]
                {
                    new FilterDescription(All, null),
                    new FilterDescription(NotSentService, All),
                    new FilterDescription(New, NotSentService),
                    new FilterDescription(CheckedErrors, NotSentService),
                    new FilterDescription(CheckedWarnings, NotSentService),
                    new FilterDescription(CheckedOK, NotSentService),
                    new FilterDescription(SentService, All),
                    new FilterDescription(Sent, SentService),
                    new FilterDescription(Delivered, SentService),
                    new FilterDescription(ProcessedService, All),
                    new FilterDescription(Processed, ProcessedService),
                    new FilterDescription(NotProcessed, ProcessedService),
                };
        }
    }
}
