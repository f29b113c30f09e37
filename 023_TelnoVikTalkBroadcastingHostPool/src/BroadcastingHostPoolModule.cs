/*
 * Registers the host pool's Mongo mapping for host info, its pool service and a versioned host
 * info repository with dependency injection.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Broadcasting.HostPool.Domain;
using TelnoVik.Talk.Broadcasting.HostPool.Domain.Maps;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Broadcasting.HostPool
{
    public class BroadcastingHostPoolModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.TryRegisterMongoMap<BroadcastingHostInfo, BroadcastingHostInfoMap>();
            // As singletons, the service and the repository each give every consumer one shared
            // instance for the container's lifetime.
            dependencies.AddSingleton<IBroadcastingHostPoolService, BroadcastingHostPoolService>();
            dependencies.AddSingleton<IVersionRepository<BroadcastingHostInfo>, VersionRepository<BroadcastingHostInfo>>();
        }
    }
}
