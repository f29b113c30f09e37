/*
 * Registers the Docker runtime and the four push executors (SIP bridge, SIP gateway, relay,
 * recordings) as singletons, so each interface resolves to one shared instance for the container's
 * lifetime. The DependsOn attribute brings in the task and host-pool modules, which supply
 * services that the executors' constructors take.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Broadcasting.Executors.Docker;
using TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Bridges;
using TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Gateways;
using TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Relay;
using TelnoVik.Talk.Broadcasting.Push.HostPool;
using TelnoVik.Talk.Broadcasting.Tasks;
using Recordings = TelnoVik.Talk.Broadcasting.Push.Executors.Recordings;

namespace TelnoVik.Talk.Broadcasting.Push.Executors;

[DependsOn(
    typeof(BroadcastingTasksModule),
    typeof(BroadcastingHostPoolModule))]
public class BroadcastingPushExecutorsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IDockerRuntime, DockerRuntime>();
        dependencies.AddSingleton<ISipBridgesPushExecutor, SipBridgesPushExecutor>();
        dependencies.AddSingleton<ISipGatewaysPushExecutor, SipGatewaysPushExecutor>();
        dependencies.AddSingleton<IRelayPushExecutor, RelayPushExecutor>();
        dependencies.AddSingleton<Recordings.IRecordingsPushExecutor, Recordings.RecordingsPushExecutor>();
    }
}
