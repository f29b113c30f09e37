/*
 * Cancellation message for a relay task, carrying only its TaskId.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain
{
    public class RelayTaskCancelled : IBroadcastingTaskCancelled
    {
        public string TaskId { get; set; }
    }
}
