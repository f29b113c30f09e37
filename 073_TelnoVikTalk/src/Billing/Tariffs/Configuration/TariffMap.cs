/*
 * Maps Tariff to the billingTariffs MongoDB collection, storing its string Id as a BSON ObjectId
 * and generating a new one when a tariff is inserted without an Id.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Configuration
{
    internal class TariffMap : MongoClassMap<Tariff>
    {
        public TariffMap()
        {
            ToCollection("billingTariffs");

            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        }
    }
}
