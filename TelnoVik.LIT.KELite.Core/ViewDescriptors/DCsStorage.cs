// TelnoVik.LIT.KELite.Core.ViewDescriptors: the descriptors of the docflows the program's lists hold, kept up to date
// with what the core tells of the docflows on the bus.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors
{
    /// <summary>
    /// The descriptors of the docflows the lists hold, one a docflow, safe to use from any thread. What the core tells
    /// of the docflows (created, removed, read, archived, sent again) changes them, and the storage tells of it on the
    /// thread that told it; what the lists put in themselves it does not tell of.
    /// </summary>
    public interface IDCsStorage
    {
        IList<IDCViewDescriptor> GetAll();

        /// <summary>The descriptor of the docflow; null when it is not held.</summary>
        IDCViewDescriptor Find(Guid dcId);

        /// <summary>Puts the descriptors in place of those of the same docflows; returns those of docflows it did not hold.</summary>
        IList<IDCViewDescriptor> AddOrUpdate(IEnumerable<IDCViewDescriptor> descriptors);

        /// <summary>Holds these descriptors only.</summary>
        void Reset(IEnumerable<IDCViewDescriptor> descriptors);

        event Action<IList<IDCViewDescriptor>> DCsAdded;
        event Action<IList<IDCViewDescriptor>> DCsRemoved;
        event Action<IList<IDCViewDescriptor>, DCChangeInfo> DCsChanged;
    }

    public class DCsStorage : IDCsStorage,
                              IEventSubscriber<DCCreatedEvent>,
                              IEventSubscriber<DCRemovedEvent>,
                              IEventSubscriber<DCsIsReadUpdatedEvent>,
                              IEventSubscriber<DCsIsArchivedUpdatedEvent>,
                              IEventSubscriber<DCSendDateTimeUpdatedEvent>
    {
        private readonly Dictionary<Guid, IDCViewDescriptor> descriptors = new Dictionary<Guid, IDCViewDescriptor>();

        public DCsStorage(INotificationBus notificationBus)
        {
            if (notificationBus == null) throw new ArgumentNullException(nameof(notificationBus));
            notificationBus.ForEvent<DCCreatedEvent>().Subscribe(this);
            notificationBus.ForEvent<DCRemovedEvent>().Subscribe(this);
            notificationBus.ForEvent<DCsIsReadUpdatedEvent>().Subscribe(this);
            notificationBus.ForEvent<DCsIsArchivedUpdatedEvent>().Subscribe(this);
            notificationBus.ForEvent<DCSendDateTimeUpdatedEvent>().Subscribe(this);
        }

        public event Action<IList<IDCViewDescriptor>> DCsAdded = delegate { };
        public event Action<IList<IDCViewDescriptor>> DCsRemoved = delegate { };
        public event Action<IList<IDCViewDescriptor>, DCChangeInfo> DCsChanged = delegate { };

        public IList<IDCViewDescriptor> GetAll()
        {
            lock (descriptors)
                return descriptors.Values.ToList();
        }

        public IDCViewDescriptor Find(Guid dcId)
        {
            lock (descriptors)
                return descriptors.TryGetValue(dcId, out var descriptor) ? descriptor : null;
        }

        public IList<IDCViewDescriptor> AddOrUpdate(IEnumerable<IDCViewDescriptor> newDescriptors)
        {
            if (newDescriptors == null) throw new ArgumentNullException(nameof(newDescriptors));
            var added = new List<IDCViewDescriptor>();
            lock (descriptors)
            {
                foreach (var descriptor in newDescriptors)
                {
                    if (!descriptors.ContainsKey(descriptor.Id))
                        added.Add(descriptor);
                    descriptors[descriptor.Id] = descriptor;
                }
            }
            return added;
        }

        public void Reset(IEnumerable<IDCViewDescriptor> newDescriptors)
        {
            if (newDescriptors == null) throw new ArgumentNullException(nameof(newDescriptors));
            lock (descriptors)
            {
                descriptors.Clear();
                foreach (var descriptor in newDescriptors)
                    descriptors[descriptor.Id] = descriptor;
            }
        }

        public void OnEvent(DCCreatedEvent anEvent)
        {
            var descriptor = DCViewDescriptorFactory.Create(anEvent.DC);
            var added = AddOrUpdate(new[] {descriptor});
            if (added.Count > 0)
                DCsAdded(added);
            else
                DCsChanged(new[] {descriptor}, DCChangeInfo.All);
        }

        public void OnEvent(DCRemovedEvent anEvent)
        {
            IDCViewDescriptor removed;
            lock (descriptors)
            {
                if (!descriptors.TryGetValue(anEvent.DC.Id, out removed))
                    return;
                descriptors.Remove(anEvent.DC.Id);
            }
            DCsRemoved(new[] {removed});
        }

        public void OnEvent(DCsIsReadUpdatedEvent anEvent) =>
            Change(anEvent.EventDCDescriptors.Select(e => Tuple.Create(e.DCId, (Action<IDCViewDescriptor>)(d => d.IsRead = e.IsRead))), DCChangeInfo.IsReadChanged);

        public void OnEvent(DCsIsArchivedUpdatedEvent anEvent) =>
            Change(anEvent.EventDCDescriptors.Select(e => Tuple.Create(e.DCId, (Action<IDCViewDescriptor>)(d => d.IsArchived = e.IsArchived))), DCChangeInfo.All);

        public void OnEvent(DCSendDateTimeUpdatedEvent anEvent) =>
            Change(new[] {Tuple.Create(new Guid(anEvent.DCId), (Action<IDCViewDescriptor>)(d => d.SendTime = anEvent.SendDateTime))}, DCChangeInfo.All);

        /// <summary>Changes the descriptors held of the docflows (the docflow's id and the change to its descriptor).</summary>
        private void Change(IEnumerable<Tuple<Guid, Action<IDCViewDescriptor>>> changes, DCChangeInfo changeInfo)
        {
            var changed = new List<IDCViewDescriptor>();
            lock (descriptors)
            {
                foreach (var change in changes)
                {
                    if (!descriptors.TryGetValue(change.Item1, out var descriptor))
                        continue;
                    change.Item2(descriptor);
                    if (!changed.Contains(descriptor))
                        changed.Add(descriptor);
                }
            }
            if (changed.Count > 0)
                DCsChanged(changed, changeInfo);
        }
    }
}
