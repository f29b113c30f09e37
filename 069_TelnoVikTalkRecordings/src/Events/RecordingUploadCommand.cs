/*
 * Holds the values of a recording upload request, fixed once object initialization ends.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingUploadCommand
{
    /// <summary>
    /// Each string stays null unless set.
    /// </summary>
    public string? RecordingKey { get; init; }
    public string? RecordingId { get; init; }
    public string? BroadcastingHostId { get; init; }
    public string? DomainId { get; init; }
    /// <summary>
    /// Both flags stay false unless set.
    /// </summary>
    public bool UploadAudio { get; init; }
    public bool UploadVideo { get; init; }
}
