/*
 * Contract for starting a relay task from its options, or retrying an existing one by its id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Relay;

public interface IRelayPushExecutor
{
    Task RunRelay(RelayOptions options, CancellationToken token = default);
    Task RetryRelay(string taskId, CancellationToken token = default);
}
