// TelnoVik.LIT.KELite.Core.Service.Notification: the bus on which the core tells the program's windows what changed (a
// document circulation created, removed, read or archived, a job changed) and the windows send each other commands.
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;

namespace TelnoVik.LIT.KELite.Core.Service.Notification
{
    public interface INotificationBus
    {
        /// <summary>Subscribing to one kind of event.</summary>
        EventSubscription<TEvent> ForEvent<TEvent>();

        /// <summary>Hands the event to the subscribers of its type and of the types it derives from.</summary>
        void Notify<TEvent>(TEvent anEvent);
    }

    /// <summary>What changed in a list of document circulations.</summary>
    public enum DCChangeInfo
    {
        All,
        NewDC,
        IsReadChanged
    }

    /// <summary>
    /// Subscriptions are kept under the event type named when subscribing, but Notify looks them up
    /// by every type the event's runtime type is or derives from, so one subscriber can hear a
    /// whole family of events.
    /// </summary>
    public class NotificationBus : INotificationBus
    {
        /// <summary>
        /// Guards the dictionary and its lists; Notify copies the receivers under it and delivers
        /// outside it, so a subscriber may subscribe or unsubscribe while handling an event.
        /// </summary>
        private readonly object sync = new object();
        private readonly Dictionary<Type, List<ISubscription>> subscriptions = new Dictionary<Type, List<ISubscription>>();

        /// <summary>
        /// The plain builder holds subscribers strongly and calls them on the notifying thread;
        /// WeakReference and InContext derive other builders from it.
        /// </summary>
        public EventSubscription<TEvent> ForEvent<TEvent>() => new EventSubscription<TEvent>(this, false, null);

        public void Notify<TEvent>(TEvent anEvent)
        {
            if (anEvent == null) throw new ArgumentNullException(nameof(anEvent));
            List<ISubscription> receivers;
            lock (sync)
            {
                // The runtime type decides, not TEvent: a DCCreatedEvent reaches subscribers of
                // DCCreatedEvent, SingleDCEvent and object, each once per subscription.
                var types = EventTypesOf(anEvent.GetType());
                receivers = types.Where(subscriptions.ContainsKey).SelectMany(type => subscriptions[type]).ToList();
            }
            foreach (var subscription in receivers)
            {
                // Weakly held subscribers whose target was collected are dropped here, when an
                // event first meets them.
                if (subscription.IsAlive)
                {
                    try
                    {
                        subscription.Deliver(anEvent);
                    }
                    catch (Exception exception)
                    {
                        // One failing subscriber does not keep the event from the others.
                        log.Error($"Subscriber of {anEvent.GetType().Name} failed", exception);
                    }
                }
                else
                    Remove(subscription);
            }
        }

        /// <summary>
        /// The list is created on the first subscription to a type; nothing checks for duplicates,
        /// so subscribing the same object twice delivers each event to it twice.
        /// </summary>
        internal void Add(Type eventType, ISubscription subscription)
        {
            lock (sync)
            {
                if (!subscriptions.TryGetValue(eventType, out var list))
                    subscriptions[eventType] = list = new List<ISubscription>();
                list.Add(subscription);
            }
        }

        /// <summary>
        /// Removes only under the given type, matching the subscriber by reference, and sweeps dead
        /// weak entries of that list on the way.
        /// </summary>
        internal void Remove(Type eventType, object subscriber)
        {
            lock (sync)
                if (subscriptions.TryGetValue(eventType, out var list))
                    list.RemoveAll(s => !s.IsAlive || ReferenceEquals(s.Subscriber, subscriber));
        }

        /// <summary>
        /// The subscription's type is not known here, so every list is searched.
        /// </summary>
        private void Remove(ISubscription subscription)
        {
            lock (sync)
                foreach (var list in subscriptions.Values)
                    list.Remove(subscription);
        }

        /// <summary>
        /// Yields the type, then each base class up to object, then every interface the type
        /// implements; for DCsIsReadUpdatedEvent that is itself, DCsUpdatedEvent and object.
        /// </summary>
        private static IEnumerable<Type> EventTypesOf(Type type)
        {
            for (var current = type; current != null; current = current.BaseType)
                yield return current;
            foreach (var implemented in type.GetInterfaces())
                yield return implemented;
        }

        internal interface ISubscription
        {
            bool IsAlive { get; }
            object Subscriber { get; }
            void Deliver(object anEvent);
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }

    /// <summary>
    /// How a subscriber gets one kind of event: held weakly (so the bus does not keep a closed window alive) and on the
    /// thread of a synchronization context (posted there), or else strongly and on the thread that notifies.
    /// </summary>
    public class EventSubscription<TEvent>
    {
        private readonly NotificationBus bus;
        private readonly bool weak;
        private readonly ISynchronizationContext context;

        internal EventSubscription(NotificationBus bus, bool weak, ISynchronizationContext context)
        {
            this.bus = bus;
            this.weak = weak;
            this.context = context;
        }

        /// <summary>
        /// Each builder is immutable: this returns a new one that keeps the context, so the calls
        /// can be chained in either order.
        /// </summary>
        public EventSubscription<TEvent> WeakReference => new EventSubscription<TEvent>(bus, true, context);

        public EventSubscription<TEvent> InContext(ISynchronizationContext synchronizationContext) =>
            new EventSubscription<TEvent>(bus, weak, synchronizationContext ?? throw new ArgumentNullException(nameof(synchronizationContext)));

        public void Subscribe(IEventSubscriber<TEvent> subscriber)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            // The subscription is registered under TEvent, which is also the only type Unsubscribe
            // removes from.
            bus.Add(typeof(TEvent), new Subscription(subscriber, weak, context));
        }

        public void Unsubscribe(IEventSubscriber<TEvent> subscriber) => bus.Remove(typeof(TEvent), subscriber);

        private sealed class Subscription : NotificationBus.ISubscription
        {
            private readonly IEventSubscriber<TEvent> strong;
            private readonly WeakReference<IEventSubscriber<TEvent>> weakReference;
            private readonly ISynchronizationContext context;

            public Subscription(IEventSubscriber<TEvent> subscriber, bool weak, ISynchronizationContext context)
            {
                // A weak subscription keeps the subscriber only while something else references
                // it; an object referenced only by the bus can be collected and stop getting
                // events.
                if (weak) weakReference = new WeakReference<IEventSubscriber<TEvent>>(subscriber);
                else strong = subscriber;
                this.context = context;
            }

            public object Subscriber => Target;

            public bool IsAlive => Target != null;

            private IEventSubscriber<TEvent> Target => strong ?? (weakReference.TryGetTarget(out var target) ? target : null);

            public void Deliver(object anEvent)
            {
                // Target is read once so a weak target cannot vanish between the check and the
                // call; the lambda then holds it until the posted action runs.
                var subscriber = Target;
                if (subscriber == null) return;
                if (context == null)
                    subscriber.OnEvent((TEvent)anEvent);
                else
                    context.Post(new Action(() => subscriber.OnEvent((TEvent)anEvent)));
            }
        }
    }
}
