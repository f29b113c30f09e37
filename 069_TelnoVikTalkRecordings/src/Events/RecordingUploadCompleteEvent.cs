/*
 * Event payload carrying a recording key and its domain id.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingUploadCompleteEvent
{
    public string RecordingKey { get; init; } = null!;
    public string DomainId { get; init; } = null!;
}
