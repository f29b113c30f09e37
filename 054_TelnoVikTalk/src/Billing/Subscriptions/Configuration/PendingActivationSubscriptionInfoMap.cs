/*
 * Stores PendingActivationSubscriptionInfo records in the pendingActivationSubscriptions
 * collection.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Configuration;

internal class PendingActivationSubscriptionInfoMap : MongoClassMap<PendingActivationSubscriptionInfo>
{
    public PendingActivationSubscriptionInfoMap()
    {
        ToCollection("pendingActivationSubscriptions");
        // The Id is a string in C# but an ObjectId in the database, and it is generated on insert
        // when empty.
        MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
