/*
 * MongoDB mapping for UserDomain, stored in the "domains" collection. The string Id is kept as a
 * BSON ObjectId and generated when missing. Features and AuthInfo are required members.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration
{
    internal class UserDomainMap : MongoClassMap<UserDomain>
    {
        public UserDomainMap()
        {
            ToCollection("domains");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapMember(x => x.Features).SetIsRequired(true);
            MapMember(x => x.AuthInfo).SetIsRequired(true);
        }
    }
}
