/*
 * A message announcing that a conference started, naming its domain, room and conference key.
 */
namespace TelnoVik.Talk.ConferencesHistory.Events
{
    public sealed class ConferenceStartedEvent
    {
        public string? DomainId { get; init; }
        public string? RoomName { get; init; }
        public string? ConferenceKey { get; init; }
    }
}
