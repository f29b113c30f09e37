/*
 * Starts a relay task for a domain; the shown implementation returns its task id.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Relay;

public interface IRelayPullExecutor
{
    Task<string> RunRelay(RelayOptions options, string domainUrl, CancellationToken token = default);
}
