/*
 * Builds a three-level status tree for reports: a root, three groups, and leaves under each group.
 * A subclass can append extra leaves to the processed group. The constructor records every node
 * with its parent as a FilterDescription, parents before children. It gathers the root and the
 * leaves, but not the groups, as sources for the unread variants. MnsReportStatusFilters exposes a
 * single instance with two extra processed leaves. StatReportStatusFilters hides an instance with
 * no extra leaves behind static properties.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    /// <summary>
    /// The status tree of reports that go through the common statuses: All, then the not sent, the sent and the
    /// processed groups with their leaves. Only All and the leaves get unread variants.
    /// </summary>
    public class ReportStatusFilters
    {
        protected ReportStatusFilters(string rootTitle, params IFilter[] extraProtocolLeaves)
        {
            // The root goes into the descriptions with a null parent, so it becomes a top-level
            // node.
            All = new StatusFilter(rootTitle, ReportsSenderImagesAccessor.ServiceAllReports, CommonDCUIStatuses.All);
            var notSentService = new StatusFilter("Неотправленные", ReportsSenderImagesAccessor.ServiceChecking, CommonDCUIStatuses.NotSentService);
            var sentService = new StatusFilter("Переданные", ReportsSenderImagesAccessor.ServiceSending, CommonDCUIStatuses.SentService);
            var processedService = new StatusFilter("Обработанные", ReportsSenderImagesAccessor.StatusProtocol, CommonDCUIStatuses.ProtocolAll);
            // The leaves use the constructor that takes its caption from the statuses' UserText.
            var notSent = new IFilter[]
                {
                    new StatusFilter(ReportsSenderImagesAccessor.StatusUnprocessed, CommonDCUIStatuses.New),
                    new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedErrors, CommonDCUIStatuses.CheckedErrors),
                    new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedWarnings, CommonDCUIStatuses.CheckedWarnings),
                    new StatusFilter(ReportsSenderImagesAccessor.StatusCheckedOK, CommonDCUIStatuses.CheckedOK)
                };
            var sent = new IFilter[]
                {
                    new StatusFilter(ReportsSenderImagesAccessor.StatusSending, CommonDCUIStatuses.Sent),
                    new StatusFilter(ReportsSenderImagesAccessor.StatusSendWithReceipt, CommonDCUIStatuses.Delivered)
                };
            // A list rather than an array, so a subclass's extra leaves can be appended after the
            // two common ones.
            var processed = new List<IFilter>
                {
                    new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterPositive, CommonDCUIStatuses.Processed),
                    new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterNegative, CommonDCUIStatuses.NotProcessed)
                };
            // With no extra leaves, params passes an empty array and nothing is added.
            processed.AddRange(extraProtocolLeaves);

            // The root goes in first, and AddGroup puts each group before its leaves. A consumer
            // that looks up a parent by key, as StatusFilterView.BuildTree does, therefore always
            // finds it already added.
            descriptions.Add(new FilterDescription(All, null));
            unreadSources.Add(All);
            AddGroup(notSentService, notSent);
            AddGroup(sentService, sent);
            AddGroup(processedService, processed);
            // The arrays are taken only after every group is added. The Mns tree gets 1+4+2+4 = 11
            // unread filters and the stat tree 1+4+2+2 = 9, in root-then-leaf order.
            Descriptions = descriptions.ToArray();
            Unread = StatusFiltersUtility.CreateUnreadFilters(unreadSources.ToArray());
        }

        public IFilter All { get; }
        public IFilter[] Unread { get; }
        public FilterDescription[] Descriptions { get; }

        /// <summary>
        /// Every group is parented to All, so All has to be assigned before the first call.
        /// </summary>
        private void AddGroup(IFilter group, IEnumerable<IFilter> groupLeaves)
        {
            descriptions.Add(new FilterDescription(group, All));
            foreach (var leaf in groupLeaves)
            {
                descriptions.Add(new FilterDescription(leaf, group));
                unreadSources.Add(leaf);
            }
        }

        private readonly List<FilterDescription> descriptions = new List<FilterDescription>();
        private readonly List<IFilter> unreadSources = new List<IFilter>();
    }

    /// <summary>The tax service's reports: their protocol may also be accepted with warnings, or be non-formal.</summary>
    public class MnsReportStatusFilters : ReportStatusFilters
    {
        /// <summary>
        /// Built once by the static initializer. The private constructor leaves this as the only
        /// instance.
        /// </summary>
        public static readonly MnsReportStatusFilters Instance = new MnsReportStatusFilters();

        private MnsReportStatusFilters()
            : base("Активные отчеты",
                   new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterPositiveWarning, CommonDCUIStatuses.ProcessedWarning),
                   new StatusFilter(ReportsSenderImagesAccessor.ProtocolFilterNonFormal, CommonDCUIStatuses.NonFormalProtocol))
        {
        }
    }

    /// <summary>
    /// The same tree with no extra processed leaves, exposed only through static members. The
    /// nested subclass is needed because the base constructor is protected.
    /// </summary>
    public static class StatReportStatusFilters
    {
        private static readonly ReportStatusFilters filters = new StatReports();

        public static IFilter All => filters.All;
        public static IFilter[] Unread => filters.Unread;
        public static FilterDescription[] Descriptions => filters.Descriptions;

        private class StatReports : ReportStatusFilters
        {
            public StatReports()
                : base("Активные отчеты")
            {
            }
        }
    }
}
