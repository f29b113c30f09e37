/*
 * Maps host records to the recorderHosts collection in MongoDB.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;

namespace TelnoVik.Talk.Broadcasting.Push.HostPool.Domain.Maps
{
    internal class BroadcastingHostInfoMap : MongoClassMap<BroadcastingHostInfo>
    {
        public BroadcastingHostInfoMap()
        {
            ToCollection("recorderHosts");
            // Id is a string in C# but stored as a BSON ObjectId. The generator creates a new
            // ObjectId string when an inserted record has no Id.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(BsonType.ObjectId));
        }
    }
}
