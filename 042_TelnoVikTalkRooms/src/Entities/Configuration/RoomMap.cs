/*
 * Maps Room to the rooms MongoDB collection with a generated ObjectId-backed string Id, requires
 * RoomName and DomainId, and registers string serializers for the masking-mode enums.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.Users.Domain.Masking;

namespace TelnoVik.Talk.Rooms.Entities.Configuration;

internal class RoomMap : MongoClassMap<Room>
{
    public RoomMap()
    {
        ToCollection("rooms");

        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

        MapProperty(x => x.RoomName).SetIsRequired(true);
        MapProperty(x => x.DomainId).SetIsRequired(true);

        // Registration is global to the BSON serializer, and TryRegisterSerializer keeps a second
        // registration from throwing. Enum values are stored by member name, so renaming a
        // NameMaskingMode or PostMaskingMode member makes stored documents unreadable.
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<NameMaskingMode>(MongoDB.Bson.BsonType.String));
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<PostMaskingMode>(MongoDB.Bson.BsonType.String));
    }
}
