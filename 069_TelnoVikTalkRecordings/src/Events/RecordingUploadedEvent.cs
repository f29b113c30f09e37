/*
 * Immutable message that identifies an uploaded recording by domain, room, key, id and conference
 * key.
 */
namespace TelnoVik.Talk.Recordings.Events;

public record RecordingUploadedEvent
{
    public string DomainId { get; init; }

    public string RoomName { get; init; }

    public string RecordingKey { get; init; }

    public string RecordingId { get; init; }

    public string ConferenceKey { get; init; }
}
