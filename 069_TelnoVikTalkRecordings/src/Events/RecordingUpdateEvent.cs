/*
 * Event payload carrying a new title for the recording named by TargetKey, with an optional
 * publish version.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingUpdateEvent
{
    public string DomainId { get; init; } = null!;
    public string TargetKey { get; init; } = null!;
    public string Title { get; init; } = null!;
    public int? PublishVersion { get; init; }
}
