/*
 * Maps the persisted grant record to the "usersFeatures" collection. The string Id is stored as a
 * BSON ObjectId and generated by StringObjectIdGenerator when an entity is inserted without one.
 * UserId, FeatureType and DomainId are marked required.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.UsersFeatures.Domain;

using Backyard.Data.MongoDb;

namespace TelnoVik.Talk.Platform.UserDomains.UsersFeatures.Configuration;

#pragma warning disable MongoC001

internal class UserFeatureMap : MongoClassMap<UserFeature>
{
    public UserFeatureMap()
    {
        ToCollection("usersFeatures");

        // Pairing the string-based generator with an ObjectId serializer keeps Id a plain string
        // in code while the stored _id stays a real ObjectId.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId));
        MapProperty(x => x.UserId)
            .SetIsRequired(true);
        MapProperty(x => x.FeatureType)
            .SetIsRequired(true);
        MapProperty(x => x.DomainId)
            .SetIsRequired(true);
    }
}
