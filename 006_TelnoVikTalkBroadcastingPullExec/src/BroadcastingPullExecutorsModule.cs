/*
 * Registers with the dependency container the pull executors for recordings, SIP bridges, relays
 * and SIP gateways, plus the broadcasting version service and an ExperimentInfo repository. Every
 * registration is a singleton, so each service is built once and shared, and it keeps its injected
 * repository and message sender for the container's lifetime.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Broadcasting.Executors.Version;
using TelnoVik.Talk.Broadcasting.Pull.Executors.Recordings;
using TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Bridges;
using TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Gateways;
using TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Relay;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors;

public class BroadcastingPullExecutorsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // RecordingsPullExecutor also implements IRecordingsExecutor, but this registration
        // exposes it only as IRecordingsPullExecutor.
        dependencies.AddSingleton<IRecordingsPullExecutor, RecordingsPullExecutor>();

        dependencies.AddSingleton<ISipBridgesPullExecutor, SipBridgesPullExecutor>();
        dependencies.AddSingleton<IRelayPullExecutor, RelayPullExecutor>();
        dependencies.AddSingleton<ISipGatewaysPullExecutor, SipGatewaysPullExecutor>();

        dependencies.AddSingleton<IBroadcastingVersionService, BroadcastingVersionService>();
        dependencies.AddSingleton<IExtendedRepository<ExperimentInfo>, ExtendedRepository<ExperimentInfo>>();
    }
}
