/*
 * Registers a singleton IExtendedRepository of UserFeatureLimit, built on CoreExtendedRepository,
 * in a module that declares MongoDbModule as its dependency.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Users.FeatureLimits.Entities;

namespace TelnoVik.Talk.Users.FeatureLimits;

[DependsOn(typeof(MongoDbModule))]
public class UserFeatureLimitsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IExtendedRepository<UserFeatureLimit>, CoreExtendedRepository<UserFeatureLimit>>();
    }
}
