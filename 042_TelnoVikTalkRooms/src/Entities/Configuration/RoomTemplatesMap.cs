/*
 * Maps RoomTemplate to the roomTemplates MongoDB collection, generating an ObjectId-backed string
 * Id and requiring DomainId.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.Rooms.Entities.Configuration;

internal class RoomTemplatesMap : MongoClassMap<RoomTemplate>
{
    public RoomTemplatesMap()
    {
        ToCollection("roomTemplates");

        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

        // Only DomainId is marked required, so the other template properties may be missing from
        // stored documents.
        MapProperty(x => x.DomainId).SetIsRequired(true);
    }
}
