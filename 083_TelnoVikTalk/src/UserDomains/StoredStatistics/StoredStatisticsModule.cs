/*
 * Registers the stored-statistics feature: the repository and service as singletons, and
 * DomainStatistics with its class map in the MongoDB context.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.UserDomains.StoredStatistics.Configuration;
using TelnoVik.Talk.UserDomains.StoredStatistics.Data;
using TelnoVik.Talk.UserDomains.StoredStatistics.Domain;
using TelnoVik.Talk.UserDomains.StoredStatistics.Services;

namespace TelnoVik.Talk.UserDomains.StoredStatistics;

public class StoredStatisticsModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IDomainStatisticsRepository, DomainStatisticsRepository>();
        // The service takes the repository through its constructor, so both share one repository
        // instance for the application's lifetime.
        dependencies.AddSingleton<IDomainStatisticsService, DomainStatisticsService>();

        dependencies.ConfigureMongoDbContext(builder =>
        {
            builder.TryAddEntity<DomainStatistics, DomainStatisticsMap>(dependencies);
        });
    }
}
