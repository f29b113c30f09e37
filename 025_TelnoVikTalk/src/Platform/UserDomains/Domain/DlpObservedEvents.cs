/*
 * Two sets of event types to observe, one general and one for chat; both start empty.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DlpObservedEvents
{
    public HashSet<DlpEventType> DlpEventTypes { get; init; } = [];
    public HashSet<ChatDlpEventType> ChatDlpEventTypes { get; init; } = [];
}
