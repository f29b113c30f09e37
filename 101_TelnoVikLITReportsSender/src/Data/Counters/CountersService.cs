using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;

namespace TelnoVik.LIT.ReportsSender.Data.Counters
{
    /// <summary>
    /// Keeps the store's marks of the docflows the lists show (those the condition accepts) as the core tells of
    /// their changes; a docflow the condition no longer accepts leaves the store.
    /// </summary>
    public class CountersService : ICountersService
    {
        public CountersService([NotNull] ICountersStore countersStore)
        {
            this.countersStore = countersStore ?? throw new ArgumentNullException(nameof(countersStore));
        }

        public void Init(IEnumerable<EventDCDescriptor> eventDCDescripors, Func<Guid, bool> dcAcceptanceCondition)
        {
            acceptanceCondition = dcAcceptanceCondition ?? throw new ArgumentNullException(nameof(dcAcceptanceCondition));
            countersStore.Init(eventDCDescripors.Where(descriptor => dcAcceptanceCondition(descriptor.DCId)).ToList());
        }

        public void OnEvent(DCsIsReadUpdatedEvent anEvent)
        {
            Update(anEvent.EventDCDescriptors);
        }

        public void OnEvent(DCsIsArchivedUpdatedEvent anEvent)
        {
            Update(anEvent.EventDCDescriptors);
        }

        public void OnEvent(DCRemovedEvent anEvent)
        {
            countersStore.RemoveEntries(new[] {anEvent.DC.Id});
        }

        public void OnEvent(DCCreatedEvent anEvent)
        {
            Update(new[] {new EventDCDescriptor(anEvent.DC)});
        }

        private void Update(IEnumerable<EventDCDescriptor> descriptors)
        {
            var all = descriptors.ToList();
            var accepted = all.Where(descriptor => acceptanceCondition(descriptor.DCId)).ToList();
            countersStore.AddOrUpdateEntries(accepted);
            countersStore.RemoveEntries(all.Except(accepted).Select(descriptor => descriptor.DCId).ToList());
        }

        private readonly ICountersStore countersStore;
        private Func<Guid, bool> acceptanceCondition = dcId => false;
    }
}
