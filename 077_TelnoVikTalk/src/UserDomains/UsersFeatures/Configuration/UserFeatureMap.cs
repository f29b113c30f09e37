/*
 * Sets how UserFeature grant records are stored in the usersFeatures MongoDB collection, which the
 * service's grant queries read and write through the repository.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.UsersFeatures.Domain;

namespace TelnoVik.Talk.UserDomains.UsersFeatures.Configuration
{
    internal class UserFeatureMap : MongoClassMap<UserFeature>
    {
        public UserFeatureMap()
        {
            ToCollection("usersFeatures");
            // Id is a string in C# but stored as a BSON ObjectId, and StringObjectIdGenerator
            // fills an empty Id with a new ObjectId string on insert.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(BsonType.ObjectId));
            MapProperty(x => x.UserId).SetIsRequired(true);
            MapProperty(x => x.FeatureType).SetIsRequired(true);
            MapProperty(x => x.DomainId).SetIsRequired(true);
        }
    }
}
