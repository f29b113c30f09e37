/*
 * A Mongo context whose settings come from the configuration typed with this class, giving the
 * activity-metrics database its own context type.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class ActivityMetricsMongoContext : MongoContext
{
    public ActivityMetricsMongoContext(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<ActivityMetricsMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }
}
