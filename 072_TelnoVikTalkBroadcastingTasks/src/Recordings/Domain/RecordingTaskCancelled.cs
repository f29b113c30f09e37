/*
 * Cancellation message that carries a recording id and an init-only task id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain
{
    public class RecordingTaskCancelled : IBroadcastingTaskCancelled
    {
        public string RecordingId { get; set; } = null!;
        public string TaskId { get; init; } = null!;
    }
}
