// TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC: what the core tells the windows about docflows on the bus.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC
{
    /// <summary>A docflow's id, kind and its read and archived marks, as they are after a change.</summary>
    public class EventDCDescriptor
    {
        public EventDCDescriptor(Guid dcId, DCType dcType, bool isRead, bool isArchived)
        {
            DCId = dcId;
            DCType = dcType;
            IsRead = isRead;
            IsArchived = isArchived;
        }

        public EventDCDescriptor(IDC dc) : this(dc.Id, dc.DCType, dc.IsRead, dc.IsArchived)
        {
        }

        public Guid DCId { get; }
        public DCType DCType { get; }
        public bool IsRead { get; }
        public bool IsArchived { get; }
    }

    /// <summary>An event about one docflow.</summary>
    public abstract class SingleDCEvent
    {
        protected SingleDCEvent(IDC dc)
        {
            DC = dc ?? throw new ArgumentNullException(nameof(dc));
        }

        public IDC DC { get; }
    }

    public class DCCreatedEvent : SingleDCEvent
    {
        public DCCreatedEvent(IDC dc) : base(dc)
        {
        }
    }

    /// <summary>The docflow is no longer in the database; DC is what it was.</summary>
    public class DCRemovedEvent : SingleDCEvent
    {
        public DCRemovedEvent(IDC dc) : base(dc)
        {
        }
    }

    /// <summary>An event about several docflows whose marks changed.</summary>
    public abstract class DCsUpdatedEvent
    {
        protected DCsUpdatedEvent(IEnumerable<EventDCDescriptor> eventDCDescriptors)
        {
            EventDCDescriptors = eventDCDescriptors?.ToArray() ?? throw new ArgumentNullException(nameof(eventDCDescriptors));
        }

        public IEnumerable<EventDCDescriptor> EventDCDescriptors { get; }
    }

    public class DCsIsReadUpdatedEvent : DCsUpdatedEvent
    {
        public DCsIsReadUpdatedEvent(IEnumerable<EventDCDescriptor> eventDCDescriptors) : base(eventDCDescriptors)
        {
        }
    }

    public class DCsIsArchivedUpdatedEvent : DCsUpdatedEvent
    {
        public DCsIsArchivedUpdatedEvent(IEnumerable<EventDCDescriptor> eventDCDescriptors) : base(eventDCDescriptors)
        {
        }
    }

    /// <summary>The docflow was sent (again) at another time.</summary>
    public class DCSendDateTimeUpdatedEvent
    {
        public DCSendDateTimeUpdatedEvent(Guid dcId, DateTime? sendDateTime)
        {
            DCId = dcId.ToString();
            SendDateTime = sendDateTime;
        }

        /// <summary>The docflow's id as text.</summary>
        public string DCId { get; }
        public DateTime? SendDateTime { get; }
    }
}
