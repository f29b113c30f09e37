/*
 * Stores UserDomainEmailsRestrict in the domainEmailsRestrict collection. Its string Id is
 * persisted as a BSON ObjectId and is generated when null or empty.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class UserDomainEmailsRestrictMap : MongoClassMap<UserDomainEmailsRestrict>
{
    public UserDomainEmailsRestrictMap()
    {
        ToCollection("domainEmailsRestrict");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        // A document that lacks Email or DomainId fails to deserialize, because both elements are
        // required.
        MapProperty(x => x.Email).SetIsRequired(true);
        MapProperty(x => x.DomainId).SetIsRequired(true);
    }
}
