/*
 * Internal view over the DC list: the aggregated descriptor list, never null, unread checks
 * overall and per DCType, emptiness, and a counters text.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    interface IDCListDescriptor
    {
        [NotNull]
        IList<IDCViewDescriptor> GetAggregatedDCsList();

        bool HasUnread();

        int GetUnreadCount(DCType dcType);

        bool IsEmpty { get; }

        string GetCountersText();
    }
}
