/*
 * Contract for starting a SIP bridge task from its options, or retrying an existing one by its id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Bridges;

public interface ISipBridgesPushExecutor
{
    Task RunSipBridge(SipBridgeOptions options, CancellationToken token = default);
    Task RetrySipBridge(string taskId, CancellationToken token = default);
}
