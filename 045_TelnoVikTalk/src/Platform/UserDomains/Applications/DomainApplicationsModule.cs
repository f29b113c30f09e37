/*
 * Registers the domain application and personal access token services and their repositories as
 * singletons. It also adds a keyed memory cache for the application service and the MongoDB entity
 * and class maps. The DependsOn attributes make the MongoDb and AuditLog modules prerequisites of
 * this one.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using Backyard.Modules;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Applications.Configuration;

using MongoDbExtensions = TelnoVik.Talk.MongoDb.Extensions.Extensions.MongoDbExtensions;

namespace TelnoVik.Talk.Platform.UserDomains.Applications
{
    [DependsOn(typeof(MongoDbModule))]
    [DependsOn(typeof(AuditLogModule))]
    public class DomainApplicationsModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // The singleton registration gives one shared cache and one bulk updater per
            // container.
            dependencies.AddSingleton<IDomainApplicationService, DomainApplicationService>();
            // The service's own memory cache: it keeps local entries only, each for the period the
            // service gives, so no distributed-cache setting bears on it.
            dependencies.AddKeyedMemoryCache(new ConfigurationBuilder().Build(), "DomainApplicationService");
            dependencies.AddSingleton<IPersonalAccessTokenService, PersonalAccessTokenService>();
            // Both repositories are registered as singletons, so every service that takes one of
            // them receives the same instance.
            dependencies.AddSingleton<IExtendedRepository<Domain.DomainApplication>, ExtendedRepository<Domain.DomainApplication>>();
            dependencies.AddSingleton<IExtendedRepository<Domain.PersonalAccessToken>, ExtendedRepository<Domain.PersonalAccessToken>>();

            // The entities are added with TryAddEntity inside the context configuration.
            dependencies.ConfigureMongoDbContext(builder =>
                                                 {
                                                     builder.TryAddEntity<Domain.DomainApplication, DomainApplicationMap>(dependencies);
                                                     MongoDbExtensions.TryAddEntity<Domain.PersonalAccessToken, PersonalAccessTokenMap>(builder, dependencies);
                                                 });
            // The restriction map is registered against the abstract base type
            // ApplicationAccessRestrictionBase.
            MongoDbExtensions.TryRegisterMongoMap<Domain.Restrictions.ApplicationAccessRestrictionBase, ApplicationRestrictionMap>(dependencies);
        }
    }
}
