/*
 * Stores each contact's UserId string as a BSON ObjectId, so the value must be a valid ObjectId
 * hex string.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Configuration;

internal class UserContactMap : MongoClassMap<UserContact>
{
    public UserContactMap()
    {
        MapMember(x => x.UserId)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
