/*
 * Maps RecordingViewerMark to the "recordingViewerMark" collection. The string Id is stored as an
 * ObjectId and is generated on insert when empty.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Configuration
{
    internal class RecordingViewerMarkMap : MongoClassMap<RecordingViewerMark>
    {
        public RecordingViewerMarkMap()
        {
            ToCollection("recordingViewerMark");
            MapIdMember(x => x.Id).SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            // Documents with fields missing from the class still deserialize.
            SetIgnoreExtraElements(true);
        }
    }
}
