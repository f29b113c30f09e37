/*
 * Maps ChatReaction to the chatReactions collection, with a string Id stored as an ObjectId and
 * four fields that must be present.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Configuration;

public class ChatReactionMap : MongoClassMap<ChatReaction>
{
    public ChatReactionMap()
    {
        ToCollection("chatReactions");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        // A stored reaction that lacks MessageClientId, Reaction, RoomName or DomainId throws when
        // it is read.
        MapProperty(x => x.MessageClientId).SetIsRequired(true);
        MapProperty(x => x.Reaction).SetIsRequired(true);
        MapProperty(x => x.RoomName).SetIsRequired(true);
        MapProperty(x => x.DomainId).SetIsRequired(true);
    }
}
