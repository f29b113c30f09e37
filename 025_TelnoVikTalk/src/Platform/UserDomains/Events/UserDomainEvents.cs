/*
 * Two event payloads, each carrying only the id of the affected domain.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Events;

public class DomainSubscriptionChangedEvent
{
    public string DomainId { get; init; } = null!;
}

public class CalendarTypeChangedEvent
{
    public string DomainId { get; init; } = null!;
}
