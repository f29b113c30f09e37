/*
 * Holds counter entries built from EventDCDescriptor items: Init takes the initial descriptors,
 * AddOrUpdateEntries applies more, and RemoveEntries takes a sequence of Guids.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;

namespace TelnoVik.LIT.ReportsSender.Data.Counters
{
    public interface ICountersStore
    {
        void Init([NotNull] IEnumerable<EventDCDescriptor> eventDCDescripors);
        void AddOrUpdateEntries([NotNull] IEnumerable<EventDCDescriptor> eventDcDescriptors);
        void RemoveEntries([NotNull] IEnumerable<Guid> id);
    }
}
