/*
 * Maps Tariff documents to the billingTariffs MongoDB collection.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Configuration;

internal class TariffMap : MongoClassMap<Tariff>
{
    public TariffMap()
    {
        ToCollection("billingTariffs");
        // The string Id is stored as a BSON ObjectId, and a new ObjectId string is generated on
        // insert when Id is null or empty.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId))
            ;
    }
}
