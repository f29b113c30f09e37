/*
 * Maps UserDomainEmailsRestrict records onto a MongoDB collection, setting id generation and
 * serialization and which fields are required.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class UserDomainEmailsRestrictMap : MongoClassMap<UserDomainEmailsRestrict>
    {
        public UserDomainEmailsRestrictMap()
        {
            ToCollection("domainEmailsRestrict");
            // Id is a string in code but stored as a BSON ObjectId, generated when missing.
            MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.Email).SetIsRequired(true);
            MapProperty(x => x.DomainId).SetIsRequired(true);
        }
    }
}
