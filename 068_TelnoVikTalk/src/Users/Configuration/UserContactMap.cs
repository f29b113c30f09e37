/*
 * Maps UserContact so that its string UserId is stored in MongoDB as an ObjectId, so the value
 * must be a valid ObjectId string.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Configuration
{
    internal class UserContactMap : MongoClassMap<UserContact>
    {
        public UserContactMap()
        {
            MapMember(c => c.UserId)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        }
    }
}
