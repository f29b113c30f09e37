/*
 * Maps personal access tokens to the personalAccessTokens collection. Id is a string stored as an
 * ObjectId and generated when empty. DomainId and Token are required.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain.Restrictions;

namespace TelnoVik.Talk.Platform.UserDomains.Applications.Configuration;

public class PersonalAccessTokenMap : MongoClassMap<PersonalAccessToken>
{
    public PersonalAccessTokenMap()
    {
        ToCollection("personalAccessTokens");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        MapProperty(x => x.DomainId).SetIsRequired(true);
        MapProperty(x => x.Token).SetIsRequired(true);
    }
}

public class ApplicationRestrictionMap : MongoClassMap<ApplicationAccessRestrictionBase>
{
    public ApplicationRestrictionMap()
    {
        // As root class, its subclasses are stored with a discriminator, so the Restrictions array
        // reads back as the right types.
        SetIsRootClass(true);
    }
}
