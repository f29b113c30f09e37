// Stand-in for Backyard.Data.MongoDb.Configuration (not served by any registry): where a context's database
// is and how its client settings are made. The context type is only the key that picks the configuration
// (covariant, so a configuration of a derived context serves the base context's constructor).
using MongoDB.Driver;

namespace Backyard.Data.MongoDb.Configuration;

public interface IMongoDbContextConfiguration<out TContext>
    where TContext : IMongoContext
{
    /// <summary>Connection string with the database name, e.g. mongodb://127.0.0.1:27017/talk.</summary>
    MongoUrl MongoConnectionUrl { get; }

    /// <summary>Applied to the settings made from the URL before the client is created.</summary>
    Action<MongoClientSettings> MongoClientSettingsConfigurator { get; }
}

public class MongoDbContextConfiguration<TContext> : IMongoDbContextConfiguration<TContext>
    where TContext : IMongoContext
{
    public MongoUrl MongoConnectionUrl { get; set; }

    public Action<MongoClientSettings> MongoClientSettingsConfigurator { get; set; }
}
