/*
 * Maps ConferenceRecordingTask to the "conferenceRecordingTasks" collection. It generates string
 * ObjectId keys, stores ConferenceRecordingModifiedStatus as strings and ignores unknown stored
 * fields.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Configuration
{
    internal class ConferenceRecordingModifiedMap : MongoClassMap<ConferenceRecordingTask>
    {
        public ConferenceRecordingModifiedMap()
        {
            ToCollection("conferenceRecordingTasks");
            MapIdMember(x => x.Id).SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            // This enum registration is process-wide and is skipped when another serializer for
            // the type was registered first. Enum values are written by name, not by number.
            BsonSerializer.TryRegisterSerializer(new EnumSerializer<ConferenceRecordingModifiedStatus>(MongoDB.Bson.BsonType.String));
            SetIgnoreExtraElements(true);
        }
    }
}
