/*
 * Stores BroadcastingHostInfo in the "recorderHosts" collection, with Id kept as a string in code
 * but saved as an ObjectId, and new ids generated as ObjectId strings.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.Broadcasting.HostPool.Domain.Maps;

internal class BroadcastingHostInfoMap : MongoClassMap<BroadcastingHostInfo>
{
    public BroadcastingHostInfoMap()
    {
        ToCollection("recorderHosts");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
