/*
 * Maps RoomJoinStatistics documents to the roomJoinStatistics collection.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Rooms.Statistics.Entities;

namespace TelnoVik.Talk.Rooms.Statistics.Configuration;

internal class RoomStatisticsMap : MongoClassMap<RoomJoinStatistics>
{
    public RoomStatisticsMap()
    {
        ToCollection("roomJoinStatistics");

        // Id is a string in C# but a BSON ObjectId in storage, and StringObjectIdGenerator fills
        // it in when an inserted document has none.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId));
    }
}
