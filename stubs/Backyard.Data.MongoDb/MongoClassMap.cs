// Stand-in for Backyard.Data.MongoDb.MongoClassMap<T> (not served by any registry): a BsonClassMap that starts
// from the automatic mapping (so a map only states what differs) and names the entity's collection.
// RegisterMongoMap registers it with the driver, which then serializes the entity by it.
using MongoDB.Bson.Serialization;

namespace Backyard.Data.MongoDb;

public interface IMongoClassMap
{
    string CollectionName { get; }
}

public class MongoClassMap<TEntity> : BsonClassMap<TEntity>, IMongoClassMap
{
    public MongoClassMap()
    {
        AutoMap();
    }

    public string CollectionName { get; private set; }

    protected void ToCollection(string collectionName)
    {
        if (string.IsNullOrWhiteSpace(collectionName))
            throw new ArgumentException("A collection name is required.", nameof(collectionName));
        CollectionName = collectionName;
    }
}
