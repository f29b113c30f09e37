/*
 * Registers the domain application parts. It adds the DomainApplication entity with its map to the
 * MongoDB context, then registers the service and the repository as singletons, so one service
 * instance and its cache serve the whole application. The attributes declare that the MongoDB and
 * audit log modules are needed.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.UserDomains.Applications.Configuration;
using TelnoVik.Talk.UserDomains.Applications.Domain;

namespace TelnoVik.Talk.UserDomains.Applications
{
    [DependsOn(typeof(MongoDbModule))]
    [DependsOn(typeof(AuditLogModule))]
    public class DomainApplicationsModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.ConfigureMongoDbContext(builder =>
                {
                    builder.TryAddEntity<DomainApplication, DomainApplicationMap>(dependencies);
                })
                .AddSingleton<IDomainApplicationService, DomainApplicationService>()
                .AddSingleton<IExtendedRepository<DomainApplication>, ExtendedRepository<DomainApplication>>();
        }
    }
}
