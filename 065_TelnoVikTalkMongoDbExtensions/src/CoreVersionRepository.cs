/*
 * Version repository for entities that carry a string version, bound to the core database through
 * the configuration typed with CoreMongoContext.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class CoreVersionRepository<TEntity> : VersionRepository<TEntity>
    where TEntity : class, IHasVersion<string>
{
    public CoreVersionRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }
}
