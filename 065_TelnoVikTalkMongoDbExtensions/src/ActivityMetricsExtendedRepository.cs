/*
 * Ties the extended repository for string-keyed entities to the activity-metrics database, by
 * taking the configuration typed with ActivityMetricsMongoContext and passing it to the base.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class ActivityMetricsExtendedRepository<TEntity> : ExtendedRepository<TEntity>
    where TEntity : class, IHasPrimaryKey<string>
{
    public ActivityMetricsExtendedRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<ActivityMetricsMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }
}
