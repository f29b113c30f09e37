/*
 * Keeps per-type counts of archived document circulations, and provides a base for data providers
 * that can be chained to a parent. ArchiveHolder loads the counts from the database in
 * UpdateTotalCount and moves them by one for each archive-state event. After each change it passes
 * listeners a copy through the UI synchronization context. DCDataProvider raises its rebuilt,
 * added, removed, changed and activated events through the same context and takes its filter from
 * its parent. SetParentDataProvider moves this provider's handlers from the old parent's events to
 * the new parent's, and subclasses react to the parent by overriding the OnParentDataProvider
 * methods.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using TelnoVik.LIT.KELite.Tools.InformationAttributes;
using TelnoVik.LIT.ReportsSender.Data.DataProviderFilters;

namespace TelnoVik.LIT.ReportsSender.Data
{
    [InstanceIsThreadSafe]
    public class ArchiveHolder : IEventSubscriber<DCsIsArchivedUpdatedEvent>
    {
        public ArchiveHolder([NotNull] ISynchronizationContext uiContext)
        {
            this.uiContext = uiContext;

            // Seeding every enum value with zero means the += in ArchivedStateChanged always finds
            // its key; without it, the first event for a type would throw KeyNotFoundException.
            ForeachDCType(dcType => archivedCountDictionary[dcType] = 0);
        }

        public void OnEvent(DCsIsArchivedUpdatedEvent anEvent)
        {
            ArchivedStateChanged(anEvent.EventDCDescriptors);
        }

        public void UpdateTotalCount()
        {
            ForeachDCType(dcType =>
                              {
                                  // The database count runs outside the lock, so other threads can
                                  // keep updating while it runs. The assignment then overwrites
                                  // any deltas that arrived for that type in the meantime.
                                  long totalCount = GetArchivedDCsCount(dcType);

                                  lock(archivedCountDictionary)
                                  {
                                      archivedCountDictionary[dcType] = totalCount;
                                  }
                              });

            // Listeners receive a copy taken under the lock; each later change sends a new copy.
            FireArchiveChanged();
        }

        /// <summary>
        /// Starts with an empty delegate so raising the event needs no null check when nobody is
        /// subscribed; the DCDataProvider events below do the same.
        /// </summary>
        public event Action<Dictionary<DCType, long>> ArchiveChanged = delegate { };

        /// <summary>
        /// Runs the action once for each value DCType declares, in the order Enum.GetValues returns
        /// them.
        /// </summary>
        private static void ForeachDCType(Action<DCType> action)
        {
            var dcTypes = Enum.GetValues(typeof(DCType));

            foreach(DCType dcType in dcTypes)
            {
                action(dcType);
            }
        }

        private void ArchivedStateChanged(IEnumerable<EventDCDescriptor> dcs)
        {
            foreach(EventDCDescriptor dcDescriptor in dcs)
            {
                // Each descriptor moves its type's count by one. For example, an event with two
                // newly archived descriptors and one unarchived descriptor of the same type raises
                // that count by 1, and listeners are notified once, after the whole batch.
                long delta = dcDescriptor.IsArchived
                                 ? 1
                                 : -1;

                lock(archivedCountDictionary)
                {
                    archivedCountDictionary[dcDescriptor.DCType] += delta;
                }
            }
            FireArchiveChanged();
        }

        private void FireArchiveChanged()
        {
            Dictionary<DCType, long> snapshot;
            // Copying under the lock gives the UI callback its own dictionary while other threads
            // keep changing the original.
            lock(archivedCountDictionary)
            {
                snapshot = new Dictionary<DCType, long>(archivedCountDictionary);
            }
            uiContext.Send(() => ArchiveChanged(snapshot));
        }

        private static long GetArchivedDCsCount(DCType dcType)
        {
            var dcUtility = new DCUtility();
            // Counts rows of the given type whose IsArchived field equals true; a new DCUtility is
            // built on every call.
            return dcUtility.CountDCs(dcType, new[] {DbExpression.FieldExpression(DC.IsArchivedField, SqlOperator.Equal, true)});
        }

        private readonly ISynchronizationContext uiContext;
        private readonly Dictionary<DCType, long> archivedCountDictionary = new Dictionary<DCType, long>();
    }

    [InstanceIsThreadSafe]
    public abstract class DCDataProvider : IDCDataProvider
    {
        protected DCDataProvider([NotNull] ISynchronizationContext uiContext)
        {
            // Fails at once on null because Activate, SetParentDataProvider and every Fire method
            // dispatch through this context.
            if(uiContext == null) throw new ArgumentNullException("uiContext");
            this.uiContext = uiContext;
        }

        public event Action<IList<IDCViewDescriptor>> Rebuilded = delegate { };
        public event Action<IList<IDCViewDescriptor>> DCsRemoved = delegate { };
        public event Action<IList<IDCViewDescriptor>> DCsAdded = delegate { };
        public event Action<IList<IDCViewDescriptor>, DCChangeInfo> DCsChanged = delegate { };
        public event Action<IDCDataProvider> Activated = delegate { };

        public abstract IList<IDCViewDescriptor> GetDCDescriptors();

        /// <summary>
        /// Unless overridden, a provider uses its parent's filter, which may itself come from
        /// further up the chain; a provider with no parent returns null.
        /// </summary>
        public virtual IDCDataProviderFilter DataFilter
        {
            get
            {
                if(ParentDataProvider != null)
                {
                    return ParentDataProvider.DataFilter;
                }
                return null;
            }
        }

        public virtual bool IsAccepted(IDCViewDescriptor dc)
        {
            // A null filter accepts every descriptor; DataFilter is read twice here, so an
            // override that builds a new filter is run twice.
            return DataFilter == null || DataFilter.DCAccepted(dc);
        }

        public virtual void Activate()
        {
            uiContext.Send(() => Activated(this));
        }

        public virtual void Rebuild()
        {
            FireRebuilded(GetDCDescriptors());
        }

        public void SetParentDataProvider(IDCDataProvider newParent)
        {
            // Setting the same parent again does nothing, and no ParentDataProviderChanged is
            // raised.
            if(newParent != parentDataProvider)
            {
                lock(locker)
                {
                    // Handlers come off the old parent before the field is replaced; in the other
                    // order the old parent would keep calling this provider.
                    Unsubscribe();
                    parentDataProvider = newParent;
                    Subscribe();
                }
                // Raised after the lock is released, so handlers do not run while this provider
                // holds its lock.
                uiContext.Send(() => ParentDataProviderChanged());
            }
        }

        protected void FireChanged(IDCViewDescriptor dc, DCChangeInfo dcChangeInfo)
        {
            // Wraps the single descriptor in a one-element array so both overloads raise the same
            // event.
            FireChanged(new[] {dc}, dcChangeInfo);
        }

        protected void FireChanged(IList<IDCViewDescriptor> dcs, DCChangeInfo dcChangeInfo)
        {
            uiContext.Send(() => DCsChanged(dcs, dcChangeInfo));
        }

        protected void FireAdded(IList<IDCViewDescriptor> dcs)
        {
            uiContext.Send(() => DCsAdded(dcs));
        }

        protected void FireDCsRemoved(IList<IDCViewDescriptor> dcs)
        {
            uiContext.Send(() => DCsRemoved(dcs));
        }

        protected void FireRebuilded(IList<IDCViewDescriptor> newDCs)
        {
            uiContext.Send(() => Rebuilded(newDCs));
        }

        /// <summary>
        /// These parent hooks do nothing by default, except activation; subclasses override them to
        /// react to their parent's changes.
        /// </summary>
        protected virtual void OnParentDataProviderRebuilded(IList<IDCViewDescriptor> dcs)
        {
        }

        protected virtual void OnParentDataProviderDCsRemoved(IList<IDCViewDescriptor> dcs)
        {
        }

        protected virtual void OnParentDataProviderDCsChanged(IList<IDCViewDescriptor> dcs, DCChangeInfo dcChangeInfo)
        {
        }

        protected virtual void OnParentDataProviderDCsAdded(IList<IDCViewDescriptor> dc)
        {
        }

        /// <summary>
        /// The parent's activation re-raises Activated on this provider, so one Activate at the top
        /// of a chain reaches each provider subscribed below it.
        /// </summary>
        protected virtual void OnParentDataProviderActivated(IDCDataProvider dataProvider)
        {
            Activate();
        }

        protected IDCDataProvider ParentDataProvider
        {
            get
            {
                // Read under the same lock that SetParentDataProvider holds while swapping, so a
                // caller gets either the old parent or the new one.
                lock(locker)
                {
                    return parentDataProvider;
                }
            }
        }

        /// <summary>
        /// Both helpers are called only inside the lock in SetParentDataProvider, and do nothing
        /// when there is no parent.
        /// </summary>
        private void Unsubscribe()
        {
            if(parentDataProvider == null)
            {
                return;
            }
            parentDataProvider.DCsAdded -= OnParentDataProviderDCsAdded;
            parentDataProvider.DCsChanged -= OnParentDataProviderDCsChanged;
            parentDataProvider.DCsRemoved -= OnParentDataProviderDCsRemoved;
            parentDataProvider.Rebuilded -= OnParentDataProviderRebuilded;
            parentDataProvider.Activated -= OnParentDataProviderActivated;
        }

        private void Subscribe()
        {
            if(parentDataProvider == null)
                return;

            parentDataProvider.DCsAdded += OnParentDataProviderDCsAdded;
            parentDataProvider.DCsChanged += OnParentDataProviderDCsChanged;
            parentDataProvider.DCsRemoved += OnParentDataProviderDCsRemoved;
            parentDataProvider.Rebuilded += OnParentDataProviderRebuilded;
            parentDataProvider.Activated += OnParentDataProviderActivated;
        }

        public event Action ParentDataProviderChanged = delegate { };
        [NotNull] protected readonly ISynchronizationContext uiContext;
        private readonly object locker = new object();

        [CanBeNull] private IDCDataProvider parentDataProvider;
    }
}
