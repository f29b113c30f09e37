/*
 * Maps ChatMessage to the chatMessages collection, with a string Id stored as an ObjectId, three
 * required fields, and Status stored as text.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Configuration;

internal class ChatMessageMap : MongoClassMap<ChatMessage>
{
    public ChatMessageMap()
    {
        ToCollection("chatMessages");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        // The driver throws when it reads a document that lacks ChannelId, ClientId or RoomName.
        MapProperty(x => x.ChannelId).SetIsRequired(true);
        MapProperty(x => x.ClientId).SetIsRequired(true);
        MapProperty(x => x.RoomName).SetIsRequired(true);
        // Status is saved by member name, so renaming a ChatMessageStatus member leaves existing
        // documents unreadable.
        MapProperty(x => x.Status).SetSerializer(new EnumSerializer<ChatMessageStatus>(MongoDB.Bson.BsonType.String));
    }
}
