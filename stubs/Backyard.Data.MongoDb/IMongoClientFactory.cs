// Stand-in for Backyard.Data.MongoDb.IMongoClientFactory (not served by any registry): hands out one
// MongoClient per context configuration, so every repository of a context shares its connection pool.
using System.Collections.Concurrent;
using Backyard.Data.MongoDb.Configuration;
using MongoDB.Driver;

namespace Backyard.Data.MongoDb;

public interface IMongoClientFactory
{
    IMongoClient GetClient(IMongoDbContextConfiguration<IMongoContext> configuration);
}

public class MongoClientFactory : IMongoClientFactory
{
    public IMongoClient GetClient(IMongoDbContextConfiguration<IMongoContext> configuration)
    {
        return _clients.GetOrAdd(configuration, CreateClient);
    }

    private static IMongoClient CreateClient(IMongoDbContextConfiguration<IMongoContext> configuration)
    {
        var settings = MongoClientSettings.FromUrl(configuration.MongoConnectionUrl);
        configuration.MongoClientSettingsConfigurator?.Invoke(settings);
        return new MongoClient(settings);
    }

    private readonly ConcurrentDictionary<IMongoDbContextConfiguration<IMongoContext>, IMongoClient> _clients = new(ReferenceEqualityComparer.Instance);
}
