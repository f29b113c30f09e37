/*
 * Maps EntrySignInToken to the entrySignInTokens collection, storing the string Id as a BSON
 * ObjectId that is generated on insert when empty, and requiring the Key element on
 * deserialization.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.SignInTokens
{
    internal class EntrySignInTokenMap : MongoClassMap<EntrySignInToken>
    {
        public EntrySignInTokenMap()
        {
            this.ToCollection("entrySignInTokens");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(BsonType.ObjectId));
            MapProperty(x => x.Key).SetIsRequired(true);
        }
    }
}
