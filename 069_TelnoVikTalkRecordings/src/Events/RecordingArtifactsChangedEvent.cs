/*
 * Event payload naming a recording key, with an optional domain id and publish version.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingArtifactsChangedEvent
{
    public string? DomainId { get; init; }
    public string RecordingKey { get; init; } = null!;
    public int? PublishVersion { get; init; }
}
