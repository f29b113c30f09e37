/*
 * Configures how BillingSubscription documents are stored in MongoDB: the billingSubscriptions
 * collection, a string Id kept as a BSON ObjectId, and three enums written by name.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Configuration;

internal class BillingSubscriptionMap : MongoClassMap<BillingSubscription>
{
    public BillingSubscriptionMap()
    {
        ToCollection("billingSubscriptions");
        // The generator fills in a new ObjectId when an unsaved subscription has no Id, and the
        // serializer converts between that ObjectId and the string property.
        MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

        // These registrations are global to the BSON serializer, so these enum types are stored by
        // name everywhere, not only in this collection.
        BsonSerializer.RegisterSerializer(new EnumSerializer<BillingSubscriptionState>(MongoDB.Bson.BsonType.String));
        BsonSerializer.RegisterSerializer(new EnumSerializer<BillingProduct>(MongoDB.Bson.BsonType.String));
        BsonSerializer.RegisterSerializer(new EnumSerializer<TalkProduct>(MongoDB.Bson.BsonType.String));
    }
}
