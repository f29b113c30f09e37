/*
 * Maps RecordingViewsStatistics to the "recordingViewsStatistics" collection. It keys documents by
 * a string Id that is generated and stored as an ObjectId.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Configuration
{
    internal class RecordingViewsStatisticsMap : MongoClassMap<RecordingViewsStatistics>
    {
        public RecordingViewsStatisticsMap()
        {
            ToCollection("recordingViewsStatistics");

            MapIdMember(x => x.Id)
                .SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

            // Extra stored fields are dropped on read instead of failing deserialization.
            SetIgnoreExtraElements(true);
        }
    }
}
