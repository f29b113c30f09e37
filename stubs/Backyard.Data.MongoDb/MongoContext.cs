// Stand-in for Backyard.Data.MongoDb.MongoContext (not served by any registry): the database of one context
// configuration, reached through a client from IMongoClientFactory. Derived classes pick another
// configuration by their own type.
using Backyard.Data.MongoDb.Configuration;
using MongoDB.Driver;

namespace Backyard.Data.MongoDb;

public class MongoContext : IMongoContext
{
    public MongoContext(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
    {
        ArgumentNullException.ThrowIfNull(clientFactory);
        ArgumentNullException.ThrowIfNull(configuration);
        Client = clientFactory.GetClient(configuration);
        Database = Client.GetDatabase(configuration.MongoConnectionUrl.DatabaseName ?? DefaultDatabaseName);
    }

    public IMongoClient Client { get; }

    public IMongoDatabase Database { get; }

    /// <summary>The collection named by the entity's MongoClassMap (ToCollection), else by the type name.</summary>
    public IMongoCollection<TEntity> GetCollection<TEntity>() => Database.GetCollection<TEntity>(Utilities.MongoUtils.GetCollectionName<TEntity>());

    private const string DefaultDatabaseName = "default";
}
