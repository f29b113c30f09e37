/*
 * Mutable start and end offsets, named in milliseconds, used for an edit task's ranges.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public class RecordingTimeRange
{
    public int StartMs { get; set; }

    public int EndMs { get; set; }
}
