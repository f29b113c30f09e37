/*
 * Defines the status filters for one request flow, using FnsIonDCStatuses rather than the common
 * UI statuses, and exposes them through two read-only properties. Descriptions arranges them as a
 * tree in which Processed is nested under SentService and itself has two children, Response and
 * Rejected, so the tree is four levels deep. Unread is produced by
 * StatusFiltersUtility.CreateUnreadFilters from All and the leaf filters. Both private arrays are
 * declared after the filters because static initializers run in textual order.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    internal class FnsIonReportStatusFilters
    {
        public static readonly IFilter All = new StatusFilter("Запросы ИОН", ReportsSenderImagesAccessor.ServiceAllIon, FnsIonDCStatuses.All);
        public static readonly IFilter NotSentService = new StatusFilter("Неотправленные", ReportsSenderImagesAccessor.ServiceChecking, FnsIonDCStatuses.NotSentService);
        public static readonly IFilter Unprocessed = new StatusFilter(ReportsSenderImagesAccessor.StatusUnprocessed, FnsIonDCStatuses.Unprocessed);
        public static readonly IFilter CheckedErrors = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, FnsIonDCStatuses.CheckedErrors);
        public static readonly IFilter CheckedWithoutErrors = new StatusFilter("Готовые к отправке", ReportsSenderImagesAccessor.StatusCheckedOK, FnsIonDCStatuses.CheckedWithoutErrors);
        public static readonly IFilter SentService = new StatusFilter("Переданные в инспекцию", ReportsSenderImagesAccessor.ServiceSending, FnsIonDCStatuses.SentService);
        public static readonly IFilter Send = new StatusFilter(ReportsSenderImagesAccessor.StatusSending, FnsIonDCStatuses.Send);
        public static readonly IFilter Delivered = new StatusFilter(ReportsSenderImagesAccessor.StatusSendWithReceipt, FnsIonDCStatuses.Delivered);
        public static readonly IFilter Processed = new StatusFilter("Обработанные", ReportsSenderImagesAccessor.StatusProtocol, FnsIonDCStatuses.Processed);
        public static readonly IFilter Response = new StatusFilter(ReportsSenderImagesAccessor.ServiceCheckedAll, FnsIonDCStatuses.Response);
        /// <summary>
        /// Rejected reuses the StatusCheckedErrors image, so it and CheckedErrors share an image
        /// and are told apart by their status sets and position in the tree.
        /// </summary>
        public static readonly IFilter Rejected = new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, FnsIonDCStatuses.Rejected);

        /// <summary>
        /// Unlike the common report filters, there is no separate processed group under All;
        /// Processed hangs under SentService.
        /// </summary>
        private static readonly FilterDescription[] descriptions = new[]
            {
                new FilterDescription(All, null),
                new FilterDescription(NotSentService, All),
                new FilterDescription(Unprocessed, NotSentService),
                new FilterDescription(CheckedErrors, NotSentService),
                new FilterDescription(CheckedWithoutErrors, NotSentService),
                new FilterDescription(SentService, All),
                new FilterDescription(Send, SentService),
                new FilterDescription(Delivered, SentService),
                new FilterDescription(Processed, SentService),
                new FilterDescription(Response, Processed),
                new FilterDescription(Rejected, Processed),
            };

        /// <summary>
        /// Processed is left out because it is a grouping node here, as are NotSentService and
        /// SentService; eight filters are passed.
        /// </summary>
        private static readonly IFilter[] unread = StatusFiltersUtility.CreateUnreadFilters(All,
                                                                                            Unprocessed,
                                                                                            CheckedErrors,
                                                                                            CheckedWithoutErrors,
                                                                                            Send,
                                                                                            Delivered,
                                                                                            Response,
                                                                                            Rejected);

        /// <summary>
        /// Returns the same array instance on every call, so changes a caller makes to its elements
        /// are seen by all other callers.
        /// </summary>
        public static FilterDescription[] Descriptions { get { return descriptions; } }

        public static IFilter[] Unread { get { return unread; } }
    }
}
