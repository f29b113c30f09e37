/*
 * Maps SignInToken to the signInTokens collection, stores its string Id as a BSON ObjectId that is
 * generated on insert when empty, and makes deserialization fail when DomainId or Key is missing.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.SignInTokens
{
    internal class SignInTokenMap : MongoClassMap<SignInToken>
    {
        public SignInTokenMap()
        {
            this.ToCollection("signInTokens");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(BsonType.ObjectId));
            MapProperty(x => x.DomainId).SetIsRequired(true);
            MapProperty(x => x.Key).SetIsRequired(true);
        }
    }
}
