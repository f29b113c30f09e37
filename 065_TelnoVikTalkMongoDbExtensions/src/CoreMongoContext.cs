/*
 * A Mongo context for the core database, taking its settings from the configuration typed with
 * this class.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class CoreMongoContext : MongoContext
{
    public CoreMongoContext(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }
}
