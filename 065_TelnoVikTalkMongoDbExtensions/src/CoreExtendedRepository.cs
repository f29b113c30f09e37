/*
 * Ties the extended repository for string-keyed entities to the core database, by taking the
 * configuration typed with CoreMongoContext and handing it to the base.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class CoreExtendedRepository<TEntity> : ExtendedRepository<TEntity>
    where TEntity : class, IHasPrimaryKey<string>
{
    public CoreExtendedRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }
}
