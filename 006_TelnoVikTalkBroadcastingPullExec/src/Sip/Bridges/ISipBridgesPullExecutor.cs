/*
 * Starts a SIP bridge task for a domain; the shown implementation returns the task id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Bridges;

public interface ISipBridgesPullExecutor
{
    Task<string> RunSipBridge(SipBridgeOptions options, string domainUrl, CancellationToken token = default);
}
