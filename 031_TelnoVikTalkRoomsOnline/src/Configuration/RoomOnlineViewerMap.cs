/*
 * Maps RoomOnlineViewer to the MongoDB collection "chatViewers" in the same way as the member map:
 * a string Id held as an ObjectId, with RoomName and DomainId required.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.Rooms.Online.Configuration
{
    public class RoomOnlineViewerMap : MongoClassMap<RoomOnlineViewer>
    {
        public RoomOnlineViewerMap()
        {
            ToCollection("chatViewers");
            // The generator assigns an ObjectId only when Id is empty at insert time.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.RoomName).SetIsRequired(true);
            MapProperty(x => x.DomainId).SetIsRequired(true);
        }
    }
}
