// Stand-in for Backyard.Data.MongoDb.Utilities (not served by any registry).
using MongoDB.Bson.Serialization;

namespace Backyard.Data.MongoDb.Utilities;

public static class MongoUtils
{
    /// <summary>
    /// The collection an entity is stored in: the name its registered MongoClassMap (or that of the nearest
    /// mapped base class) gives, else the type name.
    /// </summary>
    public static string GetCollectionName<TEntity>() => GetCollectionName(typeof(TEntity));

    public static string GetCollectionName(Type entityType)
    {
        for (var type = entityType; type != null && type != typeof(object); type = type.BaseType)
        {
            if (BsonClassMap.IsClassMapRegistered(type) && BsonClassMap.LookupClassMap(type) is IMongoClassMap { CollectionName: { } name })
                return name;
        }

        return entityType.Name;
    }
}
