/*
 * Registers the users-features pieces with dependency injection: the UserFeature mapping in the
 * MongoDB context, plus one shared service and one shared repository instance for the whole
 * application.
 */
using Backyard;
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.UserDomains.UsersFeatures.Configuration;
using TelnoVik.Talk.UserDomains.UsersFeatures.Domain;
using TelnoVik.Talk.Users;

namespace TelnoVik.Talk.UserDomains.UsersFeatures
{
    /// <summary>
    /// The user-domains, audit-log and users modules must be set up first, because the service
    /// depends on domain, audit-writer and user services.
    /// </summary>
    [DependsOn(typeof(UserDomainsModule), typeof(AuditLogModule), typeof(UsersModule))]
    public class UsersFeaturesModules : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.ConfigureMongoDbContext(builder =>
            {
                // The Try form adds the UserFeature entity and its mapping only if they are not
                // already registered.
                builder.TryAddEntity<UserFeature, UserFeatureMap>(dependencies);
            });
            // Both are singletons, so the service holds one repository instance for the whole
            // application.
            dependencies
                .AddSingleton<IUsersFeaturesService, UsersFeaturesService>()
                .AddSingleton<IRepository<UserFeature>, CoreExtendedRepository<UserFeature>>();
        }
    }
}
