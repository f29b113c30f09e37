/*
 * Retry command for a broadcasting task, holding a settable task id and domain URL.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain
{
    public class RetryRecordingTaskCommand : IRetryBroadcastingTaskCommand
    {
        public string TaskId { get; set; } = null!;
        public string DomainUrl { get; set; } = null!;
    }
}
