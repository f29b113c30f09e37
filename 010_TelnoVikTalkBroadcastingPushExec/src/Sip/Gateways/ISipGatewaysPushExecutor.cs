/*
 * Contract for starting a SIP gateway task from its options, or retrying an existing one by its
 * id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Gateways
{
    public interface ISipGatewaysPushExecutor
    {
        Task RunSipGateway(SipGatewayOptions options, CancellationToken token = default);
        Task RetrySipGateway(string taskId, CancellationToken token = default);
    }
}
