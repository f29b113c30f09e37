/*
 * Stores UserDomainAddress in the domainsAddresses collection. Its string Id is saved as a BSON
 * ObjectId and generated when null or empty, so a set Id must be a valid ObjectId hex string.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class UserDomainAddressMap : MongoClassMap<Domain.UserDomainAddress>
{
    public UserDomainAddressMap()
    {
        ToCollection("domainsAddresses");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
