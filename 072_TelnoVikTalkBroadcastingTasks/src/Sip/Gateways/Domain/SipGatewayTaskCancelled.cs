/*
 * Cancellation message for a SIP gateway task, carrying only its TaskId.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain
{
    public class SipGatewayTaskCancelled : IBroadcastingTaskCancelled
    {
        public string TaskId { get; set; }
    }
}
