/*
 * A message announcing that a piece of content was attached to a conference, identified by domain
 * and conference key.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Events
{
    public sealed class ConferenceContentAddedEvent
    {
        public string? DomainId { get; init; }
        public string? ConferenceKey { get; init; }
        public ContentType ContentType { get; init; }
        public string? ContentId { get; init; }
    }
}
