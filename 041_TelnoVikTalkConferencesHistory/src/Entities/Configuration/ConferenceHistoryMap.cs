/*
 * Maps ConferenceHistory to the conferencesHistory MongoDB collection, storing the string Id as an
 * ObjectId and generating a new one when none is set. Room name, key, start time and domain id are
 * marked required.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.ConferencesHistory.Entities.Configuration;

public class ConferenceHistoryMap : MongoClassMap<ConferenceHistory>
{
    public ConferenceHistoryMap()
    {
        base.ToCollection("conferencesHistory");
        base.MapIdMember<string>(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        base.MapProperty(x => x.RoomName).SetIsRequired(true);
        base.MapProperty(x => x.Key).SetIsRequired(true);
        base.MapProperty(x => x.StartTime).SetIsRequired(true);
        base.MapProperty(x => x.DomainId).SetIsRequired(true);
        // MeetId and InvitedParticipants are mapped without the required flag.
        base.MapProperty(x => x.MeetId);
        base.MapProperty(x => x.InvitedParticipants);
    }
}
