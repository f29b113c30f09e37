/*
 * Maps deferred note notifications to the noteNotifications collection, with a generated ObjectId
 * key and both enum fields stored as name strings.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;

namespace TelnoVik.Talk.Notes.Configuration
{
    public class NoteNotificationMap : MongoClassMap<NoteNotification>
    {
        public NoteNotificationMap()
        {
            ToCollection("noteNotifications");
            // Id is a string in C# but is stored as a BSON ObjectId, so any value set must be
            // valid ObjectId hex; unset ids are generated.
            MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapMember(d => d.State).SetSerializer(new EnumSerializer<NoteNotifyState>(MongoDB.Bson.BsonType.String)).SetIgnoreIfDefault(false);
            MapMember(d => d.TargetType).SetSerializer(new EnumSerializer<NoteLinkTargetType>(MongoDB.Bson.BsonType.String)).SetIgnoreIfDefault(false);
        }
    }
}
