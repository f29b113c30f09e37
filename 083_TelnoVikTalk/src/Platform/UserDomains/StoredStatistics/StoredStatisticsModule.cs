/*
 * Registers the stored-statistics feature with the dependency container: the service, its
 * repository and the entity's Mongo mapping.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Configuration;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Data;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Services;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics
{
    public class StoredStatisticsModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // Both are singletons; the service's only state is the repository this registration
            // supplies.
            dependencies.AddSingleton<IDomainStatisticsService, DomainStatisticsService>();
            dependencies.AddSingleton<IDomainStatisticsRepository, DomainStatisticsRepository>();

            // Adds DomainStatistics with DomainStatisticsMap to the Mongo context, so the
            // collection name and ObjectId settings take effect.
            dependencies.ConfigureMongoDbContext(builder => builder
                .TryAddEntity<Domain.DomainStatistics, DomainStatisticsMap>(dependencies));
        }
    }
}
