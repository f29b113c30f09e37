/*
 * Event payload that identifies a recording by its id together with its domain id.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingHungEvent
{
    public string RecordingId { get; init; } = null!;
    public string DomainId { get; init; } = null!;
}
