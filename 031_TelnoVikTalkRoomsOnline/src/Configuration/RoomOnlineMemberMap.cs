/*
 * Maps RoomOnlineMember to the MongoDB collection "chatMembers". Its string Id is stored as a BSON
 * ObjectId, and RoomName and DomainId are required.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.Rooms.Online.Configuration
{
    internal class RoomOnlineMemberMap : MongoClassMap<RoomOnlineMember>
    {
        public RoomOnlineMemberMap()
        {
            ToCollection("chatMembers");
            // StringObjectIdGenerator fills an empty Id with a new ObjectId on insert. The
            // serializer converts between the C# string and the BSON ObjectId type.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

            // A stored document missing either required element fails deserialization instead of
            // leaving the property null.
            MapProperty(x => x.RoomName).SetIsRequired(true);
            MapProperty(x => x.DomainId).SetIsRequired(true);
        }
    }
}
