using TelnoVik.Talk.Common.Events;

namespace TelnoVik.Talk.Webhooks.Common.Events
{
    /// <summary>
    /// Tells the domain's webhooks that a conference recording is ready.
    /// </summary>
    public class RecordingCompletedWebhookEvent : WebhookEventBase
    {
        public override WebhookEventType EventType => WebhookEventType.RecordingCompleted;

        public string RecordingKey { get; set; }
    }
}
