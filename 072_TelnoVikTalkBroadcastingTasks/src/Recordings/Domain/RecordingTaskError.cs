/*
 * Message carrying a recording id and a task id, both settable.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain
{
    public class RecordingTaskError
    {
        public string RecordingId { get; set; } = null!;
        public string TaskId { get; set; } = null!;
    }
}
