/*
 * Cancellation message for a SIP bridge task, carrying only its TaskId.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain
{
    public class SipBridgeTaskCancelled : IBroadcastingTaskCancelled
    {
        public string TaskId { get; set; }
    }
}
