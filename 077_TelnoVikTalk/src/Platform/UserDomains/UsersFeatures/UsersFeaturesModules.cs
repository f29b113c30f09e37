/*
 * Wires the per-user feature grants into the module system once the user-domain, audit-log and
 * users modules are set up. It registers the Mongo class map, the service and a repository, and
 * both the service and the repository are singletons.
 */
using Backyard.Data;
using Backyard.Modules;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures.Domain;
using TelnoVik.Talk.Platform.Users;

using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.Platform.UserDomains.UsersFeatures;

[DependsOn(typeof(UserDomainsModule), typeof(AuditLogModule), typeof(UsersModule))]
public class UsersFeaturesModules : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // "Try" registration leaves an existing map for UserFeature in place instead of adding a
        // second one.
        dependencies.TryRegisterMongoMap<UserFeature, Configuration.UserFeatureMap>();

        dependencies.AddSingleton<IUsersFeaturesService, UsersFeaturesService>();
        dependencies.AddSingleton<IRepository<UserFeature>, CoreExtendedRepository<UserFeature>>();
    }
}
