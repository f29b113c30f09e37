using TelnoVik.Talk.Common.Events;

namespace TelnoVik.Talk.Webhooks.Common.Events
{
    /// <summary>
    /// What every webhook notification carries; each event type fixes its EventType and adds its
    /// own fields.
    /// </summary>
    public abstract class WebhookEventBase
    {
        public Guid EventId { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Defaults to the UTC time the object is constructed, not the time it is sent.
        /// </summary>
        public DateTime Time { get; set; } = DateTime.UtcNow;

        public abstract WebhookEventType EventType { get; }

        public string DomainId { get; set; }
    }
}
