/*
 * Maps ActivationInfo to the MongoDB collection "activationHistory". The string Id is stored as a
 * BSON ObjectId, and StringObjectIdGenerator supplies a value when the Id is empty.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using Backyard.Data.MongoDb;

using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.Billing.Configuration;

internal class ActivationInfoMap : MongoClassMap<ActivationInfo>
{
    public ActivationInfoMap()
    {
        ToCollection("activationHistory");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId));
    }
}
