/*
 * Builds the fixed set of status filters for one kind of submission, each pairing an image,
 * sometimes a caption, and a status set from CommonDCUIStatuses.
 * StatusFiltersUtility.CreateUnreadFilters takes a chosen subset and produces the Unread array,
 * and Descriptions arranges the filters into a tree by naming each one's parent. Static fields
 * initialize in textual order, so both arrays must stay below the filters they reference or they
 * would capture null.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    public class Fns534SubmissionStatusFilters
    {
        /// <summary>
        /// Root of the tree below; its null parent in Descriptions makes it the only top-level
        /// entry.
        /// </summary>
        public static readonly IFilter All = new StatusFilter("Активные представления", ReportsSenderImagesAccessor.ServiceAllReports, CommonDCUIStatuses.All);
        public static readonly IFilter NotSentService = new StatusFilter("Неотправленные", ReportsSenderImagesAccessor.ServiceChecking, CommonDCUIStatuses.NotSentService);
        public static readonly IFilter New = new StatusFilter(ReportsSenderImagesAccessor.StatusUnprocessed, CommonDCUIStatuses.New);
        public static readonly IFilter CheckedErrors = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, CommonDCUIStatuses.CheckedErrors);
        public static readonly IFilter CheckedWarnings = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedWarnings, CommonDCUIStatuses.CheckedWarnings);
        public static readonly IFilter CheckedOK = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedOK, CommonDCUIStatuses.CheckedOK);
        public static readonly IFilter SentService = new StatusFilter("Переданные", ReportsSenderImagesAccessor.ServiceSending, CommonDCUIStatuses.SentService);
        public static readonly IFilter Sent = new StatusFilter(ReportsSenderImagesAccessor.StatusSending, CommonDCUIStatuses.Sent);
        public static readonly IFilter Delivered = new StatusFilter(ReportsSenderImagesAccessor.StatusSendWithReceipt, CommonDCUIStatuses.Delivered);
        public static readonly IFilter ProcessedService = new StatusFilter("Обработанные", ReportsSenderImagesAccessor.StatusProtocol, CommonDCUIStatuses.ProtocolAll);
        public static readonly IFilter Processed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterPositive, CommonDCUIStatuses.Processed);
        /// <summary>
        /// Named ProcessingFailed here though it is built from CommonDCUIStatuses.NotProcessed, so
        /// searching for NotProcessed will not find this field.
        /// </summary>
        public static readonly IFilter ProcessingFailed = new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterNegative, CommonDCUIStatuses.NotProcessed);
        /// <summary>
        /// The three grouping filters NotSentService, SentService and ProcessedService are left
        /// out, so only All and the eight leaf filters, nine in all, are passed to
        /// CreateUnreadFilters.
        /// </summary>
        public static readonly IFilter[] Unread = StatusFiltersUtility
            .CreateUnreadFilters(All,
                                 New,
                                 CheckedErrors,
                                 CheckedWarnings,
                                 CheckedOK,
                                 Sent,
                                 Delivered,
                                 Processed,
                                 ProcessingFailed);

        /// <summary>
        /// Each entry names a filter and its parent; for example New sits under NotSentService,
        /// which sits under All, giving three levels. Every parent appears earlier in the array
        /// than its children.
        /// </summary>
        public static readonly FilterDescription[] Descriptions =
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
                new FilterDescription(ProcessingFailed, ProcessedService),
            };
    }
}
