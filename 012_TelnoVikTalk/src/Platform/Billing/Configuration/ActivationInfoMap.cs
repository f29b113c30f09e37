/*
 * Maps ActivationInfo to the activationHistory Mongo collection. Id is a string in code but stored
 * as a BSON ObjectId, generated on insert when empty.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Platform.Billing.Domain;

namespace TelnoVik.Talk.Platform.Billing.Configuration
{
    internal class ActivationInfoMap : MongoClassMap<ActivationInfo>
    {
        public ActivationInfoMap()
        {
            ToCollection("activationHistory");

            MapIdMember(x => x.Id)
                .SetIdGenerator(MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance)
                .SetSerializer(new MongoDB.Bson.Serialization.Serializers.StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        }
    }
}
