/*
 * Maps billing subscriptions to the "billingSubscriptions" MongoDB collection, storing the string
 * Id as an ObjectId and the three enums by name.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using Backyard.Data.MongoDb;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Configuration;

internal class BillingSubscriptionMap : MongoClassMap<BillingSubscription>
{
    public BillingSubscriptionMap()
    {
        ToCollection("billingSubscriptions");
        // An empty Id gets a generated ObjectId string on insert, and any other Id must be valid
        // ObjectId hex or it cannot be stored.
        MapIdMember(x => x.Id)
            .SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

        // Registration is global and is skipped if the type already has a serializer; when it
        // applies, Active is stored as "Active" rather than 2.
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<BillingSubscriptionState>(MongoDB.Bson.BsonType.String));
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<BillingProduct>(MongoDB.Bson.BsonType.String));
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<TalkProduct>(MongoDB.Bson.BsonType.String));
    }
}
