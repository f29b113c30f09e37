/*
 * Stores UserDomainAddress in the domainsAddresses collection. The string Id is kept as an
 * ObjectId in the database, and a new one is generated when the Id is null or empty.
 */
using System.Linq.Expressions;

using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class UserDomainAddressMap : MongoClassMap<UserDomainAddress>
    {
        public UserDomainAddressMap()
        {
            ToCollection("domainsAddresses");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(BsonType.ObjectId));
        }
    }
}
