/*
 * Starts a SIP gateway task for a domain; the shown implementation returns the task id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Gateways;

public interface ISipGatewaysPullExecutor
{
    Task<string> RunSipGateway(SipGatewayOptions options, string domainUrl, CancellationToken token = default);
}
