/*
 * Gives the heavy-load database its own MongoContext type so that configuration and health checks
 * can target it separately.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class HeavyLoadMongoContext(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<HeavyLoadMongoContext> configuration)
    : MongoContext(clientFactory, configuration);
