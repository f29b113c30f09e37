/*
 * Event payload that carries only the id of the affected domain.
 */
namespace TelnoVik.Talk.UserDomains.Events
{
    public class CalendarTypeChangedEvent
    {
        public string DomainId { get; init; }
    }
}
