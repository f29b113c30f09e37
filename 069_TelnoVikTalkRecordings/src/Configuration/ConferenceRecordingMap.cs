/*
 * Maps ConferenceRecording to the "recordings" MongoDB collection. It stores the string Id as a
 * BSON ObjectId, writes ResourceLinkAccessScope values as strings and skips stored fields the
 * class does not have.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Resources.Access.LinkAccess;

namespace TelnoVik.Talk.Recordings.Configuration
{
    internal class ConferenceRecordingMap : MongoClassMap<ConferenceRecording>
    {
        public ConferenceRecordingMap()
        {
            ToCollection("recordings");
            // StringObjectIdGenerator fills a null or empty Id with a new ObjectId string on
            // insert. The serializer then converts that string to a native ObjectId.
            MapIdMember(x => x.Id).SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            // TryRegisterSerializer has no effect if a serializer is already registered for this
            // enum. The registration is global and applies to every mapped class that uses the
            // enum.
            BsonSerializer.TryRegisterSerializer(new EnumSerializer<ResourceLinkAccessScope>(MongoDB.Bson.BsonType.String));
            SetIgnoreExtraElements(true);
        }
    }
}
