// Stand-in for Backyard.Data.MongoDb (not served by any registry): a MongoDB database the repositories use.
using MongoDB.Driver;

namespace Backyard.Data.MongoDb;

public interface IMongoContext
{
    IMongoClient Client { get; }

    IMongoDatabase Database { get; }

    IMongoCollection<TEntity> GetCollection<TEntity>();
}
