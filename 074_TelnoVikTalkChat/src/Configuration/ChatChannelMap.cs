/*
 * Configures how ChatChannel is mapped to MongoDB, in the chatChannels collection, with a string
 * Id.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Configuration;

internal class ChatChannelMap : MongoClassMap<ChatChannel>
{
    public ChatChannelMap()
    {
        ToCollection("chatChannels");
        // A channel saved with an empty Id gets a new ObjectId string, and the Id is stored as a
        // BSON ObjectId.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
