/*
 * Maps UserRoomListItem to the userRoomListItems MongoDB collection, generating its string Id as
 * an ObjectId and requiring the user, room, domain, item type and last-change fields.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Entities.Configuration;

internal class UserRoomListItemMap : MongoClassMap<UserRoomListItem>
{
    public UserRoomListItemMap()
    {
        ToCollection("userRoomListItems");

        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

        // A document lacking any of these five elements fails deserialization, while DefaultTitle
        // is not required and may be absent.
        MapProperty(x => x.UserRef).SetIsRequired(true);
        MapProperty(x => x.RoomName).SetIsRequired(true);
        MapProperty(x => x.DomainId).SetIsRequired(true);
        MapProperty(x => x.ListItemType).SetIsRequired(true);
        MapProperty(x => x.LastChange).SetIsRequired(true);
    }
}
