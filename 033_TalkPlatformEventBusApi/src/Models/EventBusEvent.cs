/*
 * Event envelope carrying an identifier, event type, domain, timestamp and an untyped payload.
 */
using System;

namespace Talk.Platform.EventBus.Api.Models
{
    public class EventBusEvent
    {
        public string EventId { get; init; }

        public EventType EventType { get; init; }

        public string DomainId { get; init; }

        public DateTime EventTime { get; init; }
        /// <summary>
        /// Declared as object, so this type does not fix the payload's shape.
        /// </summary>
        public object Payload { get; init; }
    }
}
