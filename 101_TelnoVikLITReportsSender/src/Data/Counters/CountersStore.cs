using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;

namespace TelnoVik.LIT.ReportsSender.Data.Counters
{
    /// <summary>
    /// The read and archived marks of the docflows of the kinds it counts; after each change it tells on the bus how
    /// many unread, not archived docflows each kind that changed has.
    /// </summary>
    public class CountersStore : ICountersStore
    {
        public CountersStore([NotNull] DCType[] dcTypes, [NotNull] INotificationBus notificationBus)
        {
            this.dcTypes = dcTypes ?? throw new ArgumentNullException(nameof(dcTypes));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
        }

        public void Init(IEnumerable<EventDCDescriptor> eventDCDescripors)
        {
            lock (entries)
            {
                entries.Clear();
                Put(eventDCDescripors);
            }
            Notify(dcTypes);
        }

        public void AddOrUpdateEntries(IEnumerable<EventDCDescriptor> eventDcDescriptors)
        {
            IList<DCType> changed;
            lock (entries)
                changed = Put(eventDcDescriptors);
            Notify(changed);
        }

        public void RemoveEntries(IEnumerable<Guid> ids)
        {
            var changed = new List<DCType>();
            lock (entries)
            {
                foreach (var id in ids)
                {
                    if (entries.TryGetValue(id, out var entry) && entries.Remove(id))
                        changed.Add(entry.DCType);
                }
            }
            Notify(changed);
        }

        /// <summary>How many unread, not archived docflows of the kind it holds.</summary>
        public int GetUnReadCount(DCType dcType)
        {
            lock (entries)
                return entries.Values.Count(entry => entry.DCType == dcType && !entry.IsRead && !entry.IsArchived);
        }

        private IList<DCType> Put(IEnumerable<EventDCDescriptor> descriptors)
        {
            var changed = new List<DCType>();
            foreach (var descriptor in descriptors.Where(d => dcTypes.Contains(d.DCType)))
            {
                entries[descriptor.DCId] = descriptor;
                changed.Add(descriptor.DCType);
            }
            return changed;
        }

        private void Notify(IEnumerable<DCType> changed)
        {
            foreach (var dcType in changed.Distinct().ToList())
                notificationBus.Notify(new UnReadCountProbablyUpdatedEvent(dcType, GetUnReadCount(dcType)));
        }

        private readonly DCType[] dcTypes;
        private readonly INotificationBus notificationBus;
        private readonly Dictionary<Guid, EventDCDescriptor> entries = new Dictionary<Guid, EventDCDescriptor>();
    }
}
