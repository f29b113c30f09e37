/*
 * Holds one webhook notification; each new instance gets a fresh unique id and UTC creation time
 * unless set.
 */
namespace TelnoVik.Talk.Common.Events;

public class WebhookEvent
{
    public Guid EventId { get; set; } = Guid.NewGuid();

    public DateTime Time { get; set; } = DateTime.UtcNow;

    public WebhookEventType EventType { get; set; }

    public string? DomainId { get; set; }

    public Dictionary<string, object?>? Payload { get; set; }
}
