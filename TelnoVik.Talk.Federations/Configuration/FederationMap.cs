// Own assembly TelnoVik.Talk.Federations, which the first commit does not hold; written from its caller (part 025).
using Backyard.Data.MongoDb;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Federations.Domain;

namespace TelnoVik.Talk.Federations.Configuration;

internal class FederationMap : MongoClassMap<Federation>
{
    public FederationMap()
    {
        ToCollection("federations");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId));
        MapMember(x => x.DomainId);
        MapMember(x => x.FederationDomainAddress);
        MapMember(x => x.HasError);
    }
}
