/*
 * Registers the host pool's services: a MongoDB map for BroadcastingHostInfo, plus singleton
 * implementations of the host pool service and a version repository for that type.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;
using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain.Maps;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Broadcasting.Push.HostPool
{
    public class BroadcastingHostPoolModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.TryRegisterMongoMap<BroadcastingHostInfo, BroadcastingHostInfoMap>();
            // As singletons, the container creates one instance of each and shares it with every
            // consumer that resolves it.
            dependencies.AddSingleton<IBroadcastingHostPoolService, BroadcastingHostPoolService>();
            dependencies.AddSingleton<IVersionRepository<BroadcastingHostInfo>, VersionRepository<BroadcastingHostInfo>>();
        }
    }
}
