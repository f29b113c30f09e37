/*
 * Webhook payload whose event type is always ArtifactsReady, carrying a settable conference key.
 */
using TelnoVik.Talk.Common.Events;

namespace TelnoVik.Talk.Webhooks.Common.Events
{
    public class ArtifactsReadyWebhookEvent : WebhookEventBase
    {
        public override WebhookEventType EventType => WebhookEventType.ArtifactsReady;

        public string ConferenceKey { get; set; }
    }
}
