/*
 * Maps pending-activation records to the "pendingActivationSubscriptions" collection; an empty
 * string Id receives a generated ObjectId on insert and is stored as an ObjectId, not as text.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using Backyard.Data.MongoDb;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Configuration;

internal class PendingActivationSubscriptionInfoMap : MongoClassMap<PendingActivationSubscriptionInfo>
{
    public PendingActivationSubscriptionInfoMap()
    {
        ToCollection("pendingActivationSubscriptions");
        MapIdMember(x => x.Id)
            .SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
