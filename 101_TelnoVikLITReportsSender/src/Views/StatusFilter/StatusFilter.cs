using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    /// <summary>A node of the status tree: the docflows in one of its statuses.</summary>
    public class StatusFilter : Filter
    {
        public StatusFilter(string title, IImageAccessor imageAccessor, params DCUIStatus[] statuses)
            : base(title, imageAccessor)
        {
            this.statuses = statuses ?? throw new ArgumentNullException(nameof(statuses));
        }

        /// <summary>A node captioned with the text of its statuses.</summary>
        public StatusFilter(IImageAccessor imageAccessor, params DCUIStatus[] statuses)
            : this(string.Join(", ", statuses.Select(status => status.UserText).Distinct()), imageAccessor, statuses)
        {
        }

        public override bool Accepted(IDCViewDescriptor dc)
        {
            return statuses.Contains(dc.DCUIStatus);
        }

        private readonly DCUIStatus[] statuses;
    }

    /// <summary>The unread docflows of another node.</summary>
    public class UnreadFilter : Filter
    {
        public UnreadFilter(IFilter filter)
            : base(filter.GetHeaderTitle(), filter.ImageAccessor)
        {
            this.filter = filter;
        }

        public override bool Accepted(IDCViewDescriptor dc)
        {
            return !dc.IsRead && filter.Accepted(dc);
        }

        private readonly IFilter filter;
    }

    internal static class StatusFiltersUtility
    {
        /// <summary>The unread variants of the nodes, in their order.</summary>
        public static IFilter[] CreateUnreadFilters(params IFilter[] filters)
        {
            return filters.Select(filter => (IFilter)new UnreadFilter(filter)).ToArray();
        }
    }
}
