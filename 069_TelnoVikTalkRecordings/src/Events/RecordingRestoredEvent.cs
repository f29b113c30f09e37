/*
 * Event payload for a restored recording: domain, room name, conference key, recording key and id,
 * plus an optional publish version.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingRestoredEvent
{
    public string DomainId { get; init; } = null!;
    public string RoomName { get; init; } = null!;
    public string ConferenceKey { get; init; } = null!;
    public string RecordingKey { get; init; } = null!;
    public string RecordingId { get; init; } = null!;
    public int? PublishVersion { get; init; }
}
