/*
 * Defines the status filters for one report type over CommonDCUIStatuses and publishes them
 * through two get-only properties filled by the static constructor. Unread comes from
 * StatusFiltersUtility.CreateUnreadFilters applied to All and the eight leaf filters, and
 * Descriptions links each filter to its parent to form a three-level tree under All. Because
 * static field initializers complete before the static constructor body runs, every filter exists
 * by the time the arrays are built.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    internal class FssStatusFilters
    {
        /// <summary>
        /// All is a public, writable static field, unlike the readonly filters below; assigning it
        /// later changes neither Unread nor Descriptions, which keep the instance present when the
        /// static constructor ran.
        /// </summary>
        public static IFilter All = new StatusFilter("Активные отчеты", ReportsSenderImagesAccessor.ServiceAllReports, CommonDCUIStatuses.All);
        internal static readonly IFilter NotSentService = new StatusFilter("Неотправленные", ReportsSenderImagesAccessor.ServiceChecking, CommonDCUIStatuses.NotSentService);
        internal static readonly IFilter Unprocessed = new StatusFilter(ReportsSenderImagesAccessor.StatusUnprocessed, CommonDCUIStatuses.New);
        internal static readonly IFilter CheckedErrors = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, CommonDCUIStatuses.CheckedErrors);
        internal static readonly IFilter CheckedWarnings = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedWarnings, CommonDCUIStatuses.CheckedWarnings);
        internal static readonly IFilter CheckedOK = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedOK, CommonDCUIStatuses.CheckedOK);
        internal static readonly IFilter SentService = new StatusFilter("Переданные", ReportsSenderImagesAccessor.ServiceSending, CommonDCUIStatuses.SentService);
        internal static readonly IFilter Sent = new StatusFilter(ReportsSenderImagesAccessor.StatusSending, CommonDCUIStatuses.Sent);
        internal static readonly IFilter Delivered = new StatusFilter(ReportsSenderImagesAccessor.StatusSendWithReceipt, CommonDCUIStatuses.Delivered);
        internal static readonly IFilter ProcessedService = new StatusFilter("Обработанные", ReportsSenderImagesAccessor.StatusProtocol, CommonDCUIStatuses.ProtocolAll);
        internal static readonly IFilter Processed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterPositive, CommonDCUIStatuses.Processed);
        internal static readonly IFilter ProcessingFailed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterNegative, CommonDCUIStatuses.NotProcessed);

        /// <summary>
        /// Get-only auto-property: it can be assigned only inside the static constructor and is
        /// fixed afterwards, although the array's elements remain writable.
        /// </summary>
        public static IFilter[] Unread { get; }

        public static FilterDescription[] Descriptions { get; }

        static FssStatusFilters()
        {
            // The grouping filters NotSentService, SentService and ProcessedService are not
            // passed, so nine filters go in.
            Unread = StatusFiltersUtility
                .CreateUnreadFilters(All,
                                     Unprocessed,
                                     CheckedErrors,
                                     CheckedWarnings,
                                     CheckedOK,
                                     Sent,
                                     Delivered,
                                     Processed,
                                     ProcessingFailed);

            // Example chain: CheckedWarnings has parent NotSentService, whose parent is All, whose
            // null parent makes it the root.
            Descriptions = new[]
                {
                    new FilterDescription(All, null),
                    new FilterDescription(NotSentService, All),
                    new FilterDescription(Unprocessed, NotSentService),
                    new FilterDescription(CheckedErrors, NotSentService),
                    new FilterDescription(CheckedWarnings, NotSentService),
                    new FilterDescription(CheckedOK, NotSentService),
                    new FilterDescription(SentService, All),
                    new FilterDescription(Sent, SentService),
                    new FilterDescription(Delivered, SentService),
                    new FilterDescription(ProcessedService, All),
                    new FilterDescription(Processed, ProcessedService),
                    new FilterDescription(ProcessingFailed, ProcessedService),
                };
        }
    }
}
