/*
 * Registers the MongoDB class maps and the singleton repositories and services for broadcasting
 * tasks with the dependency injection container. The maps for the base task type and the four
 * specialised task types (recording, SIP bridge, SIP gateway and relay) are registered first. Each
 * specialised type then gets a repository, a service and a generic extended repository. The base
 * task type gets the shared broadcasting service, repositories, an observer repository and two
 * helper services.
 */
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Maps;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain.Maps;
using TelnoVik.Talk.Broadcasting.Tasks.Services;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.Maps;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain.Maps;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain.Maps;
using TelnoVik.Talk.BroadcastingService.Client;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Rooms;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks
{
    /// <summary>
    /// Declares six modules this one depends on, whose services the registrations below may
    /// consume.
    /// </summary>
    [Backyard.Modules.DependsOn(typeof(TelemetryMetricsModule),
                                typeof(RoomsModule),
                                typeof(UserDomainsModule),
                                typeof(SignInTokensModule),
                                typeof(ExperimentsModule),
                                typeof(BroadcastingClientModule)
    )]
    public class BroadcastingTasksModule : Backyard.Modules.IModule
    {
        /// <summary>
        /// Uses AddSingleton, so the container keeps one instance per registered service for its
        /// lifetime. If another registration for the same interface is added later, that later one
        /// is the one resolved for a single service.
        /// </summary>
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // Mongo maps are registered before the repositories so the task types have their maps
            // in the container whenever the repositories are resolved.
            dependencies.TryRegisterMongoMap<BaseTask, BaseTaskMap>();
            dependencies.TryRegisterMongoMap<RecordingTask, RecordingTaskMap>();
            dependencies.TryRegisterMongoMap<SipBridgeTask, SipBridgeTaskMap>();
            dependencies.TryRegisterMongoMap<SipGatewayTask, SipGatewayTaskMap>();
            dependencies.TryRegisterMongoMap<RelayTask, RelayTaskMap>();

            dependencies.AddSingleton<IRecordingTasksRepository, RecordingTasksRepository>();
            dependencies.AddSingleton<IRecordingTasksService, RecordingTasksService>();
            // ExtendedRepository is closed over each concrete task type, giving each type its own
            // singleton generic repository alongside its specialised one.
            dependencies.AddSingleton<IExtendedRepository<RecordingTask>, ExtendedRepository<RecordingTask>>();

            dependencies.AddSingleton<ISipBridgeTasksRepository, SipBridgeTasksRepository>();
            dependencies.AddSingleton<ISipBridgeTasksService, SipBridgeTasksService>();
            dependencies.AddSingleton<IExtendedRepository<SipBridgeTask>, ExtendedRepository<SipBridgeTask>>();

            dependencies.AddSingleton<ISipGatewayTasksRepository, SipGatewayTasksRepository>();
            dependencies.AddSingleton<ISipGatewayTasksService, SipGatewayTasksService>();
            dependencies.AddSingleton<IExtendedRepository<SipGatewayTask>, ExtendedRepository<SipGatewayTask>>();

            dependencies.AddSingleton<IRelayTasksRepository, RelayTasksRepository>();
            dependencies.AddSingleton<IRelayTasksService, RelayTasksService>();
            dependencies.AddSingleton<IExtendedRepository<RelayTask>, ExtendedRepository<RelayTask>>();

            // The general service and repositories are all closed over BaseTask, so they handle
            // every task type through the base class.
            dependencies.AddSingleton<IBroadcastingTasksService, BroadcastingTasksService<BaseTask>>();
            dependencies.AddSingleton<IBroadcastingTaskRepository<BaseTask>, BroadcastingTaskRepository<BaseTask>>();
            dependencies.AddSingleton<IExtendedRepository<BaseTask>, ExtendedRepository<BaseTask>>();
            // Registered as its own singleton, separate from the ExtendedRepository<BaseTask>
            // above, even though the observer class derives from it.
            dependencies.AddSingleton<IBroadcastingTasksObserverRepository<BaseTask>, BroadcastingTasksObserverRepository<BaseTask>>();
            dependencies.AddSingleton<IBroadcastingTaskBooster, BroadcastingTaskBooster>();
            dependencies.AddSingleton<ISendBroadcastingTaskHistory, SendBroadcastingTaskHistory>();
        }
    }
}
