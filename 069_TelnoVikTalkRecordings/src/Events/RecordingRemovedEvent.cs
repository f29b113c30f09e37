/*
 * Event payload that describes a recording by domain, room name, recording key and id, with an
 * optional publish version.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingRemovedEvent
{
    public string DomainId { get; init; } = null!;
    public string RoomName { get; init; } = null!;
    public string RecordingKey { get; init; } = null!;
    public string RecordingId { get; init; } = null!;
    public int? PublishVersion { get; init; }
}
