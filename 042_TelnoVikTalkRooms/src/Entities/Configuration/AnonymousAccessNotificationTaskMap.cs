/*
 * Maps AnonymousAccessNotificationTask to the anonymousAccessNotificationTasks MongoDB collection,
 * with a string Id stored as an ObjectId and DomainId, RoomName and AnonymousAccessExpirationDate
 * required.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.Rooms.Entities.Configuration;

internal class AnonymousAccessNotificationTaskMap : MongoClassMap<AnonymousAccessNotificationTask>
{
    public AnonymousAccessNotificationTaskMap()
    {
        ToCollection("anonymousAccessNotificationTasks");

        // StringObjectIdGenerator fills an empty Id on insert, and StringSerializer with ObjectId
        // representation stores the string as a BSON ObjectId, so any Id set by hand must be a
        // valid ObjectId string.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

        MapProperty(x => x.DomainId).SetIsRequired(true);
        MapProperty(x => x.RoomName).SetIsRequired(true);
        MapProperty(x => x.AnonymousAccessExpirationDate).SetIsRequired(true);
    }
}
