/*
 * Provides an ExtendedRepository whose client and configuration come from the
 * HeavyLoadMongoContext settings, not the common context. Entities stored through it therefore go
 * to whatever database that configuration names.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class HeavyLoadExtendedRepository<TEntity> : ExtendedRepository<TEntity>
    where TEntity : class, IHasPrimaryKey<string>
{
    public HeavyLoadExtendedRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<HeavyLoadMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }
}
