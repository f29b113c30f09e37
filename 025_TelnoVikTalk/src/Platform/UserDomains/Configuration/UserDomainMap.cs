/*
 * Stores UserDomain in the domains collection with the same string-to-ObjectId id handling as the
 * address map. Features and AuthInfo are marked required, so a document without either fails to
 * deserialize.
 */
using System.Linq.Expressions;

using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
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
