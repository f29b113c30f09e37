/*
 * Gives one report type its status filters over CommonDCUIStatuses, an Unread array and a
 * Descriptions tree that nests each leaf under a grouping filter beneath All. The static
 * constructor fills both get-only properties after the field initializers have created every
 * filter, so it can reference them without null checks. Field for field the setup matches
 * PfrReportStatusFilters, differing only in that these properties have no setter.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    internal static class SfrReportStatusFilters
    {
        /// <summary>
        /// Public and not readonly, so it can be replaced at runtime; Unread and Descriptions still
        /// hold the instance that existed when the static constructor ran.
        /// </summary>
        public static IFilter All = new StatusFilter("Активные отчеты", ReportsSenderImagesAccessor.ServiceAllReports, CommonDCUIStatuses.All);
        internal static readonly IFilter NotSentService = new StatusFilter("Неотправленные", ReportsSenderImagesAccessor.ServiceChecking, CommonDCUIStatuses.NotSentService);
        /// <summary>
        /// New uses the unprocessed image and the New status set, and sits under NotSentService.
        /// </summary>
        internal static readonly IFilter New = new StatusFilter(ReportsSenderImagesAccessor.StatusUnprocessed, CommonDCUIStatuses.New);
        internal static readonly IFilter CheckedErrors = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, CommonDCUIStatuses.CheckedErrors);
        internal static readonly IFilter CheckedWarnings = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedWarnings, CommonDCUIStatuses.CheckedWarnings);
        internal static readonly IFilter CheckedOK = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedOK, CommonDCUIStatuses.CheckedOK);
        internal static readonly IFilter SentService = new StatusFilter("Переданные", ReportsSenderImagesAccessor.ServiceSending, CommonDCUIStatuses.SentService);
        internal static readonly IFilter Sent = new StatusFilter(ReportsSenderImagesAccessor.StatusSending, CommonDCUIStatuses.Sent);
        internal static readonly IFilter Delivered = new StatusFilter(ReportsSenderImagesAccessor.StatusSendWithReceipt, CommonDCUIStatuses.Delivered);
        /// <summary>
        /// Grouping filter over CommonDCUIStatuses.ProtocolAll; Processed and NotProcessed hang
        /// beneath it.
        /// </summary>
        internal static readonly IFilter ProcessedService = new StatusFilter("Обработанные", ReportsSenderImagesAccessor.StatusProtocol, CommonDCUIStatuses.ProtocolAll);
        internal static readonly IFilter Processed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterPositive, CommonDCUIStatuses.Processed);
        internal static readonly IFilter NotProcessed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterNegative, CommonDCUIStatuses.NotProcessed);

        /// <summary>
        /// Get-only, so the static constructor is the only place it is set.
        /// </summary>
        public static IFilter[] Unread { get; }

        public static FilterDescription[] Descriptions { get; }

        static SfrReportStatusFilters()
        {
            // All and the eight leaf filters, nine arguments in all; NotSentService, SentService
            // and ProcessedService are omitted as grouping nodes.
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

            // Twelve entries, one per filter; every parent is listed before its children, e.g.
            // SentService before Sent and Delivered.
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
