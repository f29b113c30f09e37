/*
 * Maps TranslationLanguage to the translationLanguages Mongo collection, keeping Id as a string in
 * code.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Translation.Maps
{
    public class TranslationLanguageMap : MongoClassMap<TranslationLanguage>
    {
        public TranslationLanguageMap()
        {
            ToCollection("translationLanguages");
            // Id is stored as a BSON ObjectId and generated on insert when empty, so any assigned
            // Id must be a valid ObjectId string.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        }
    }
}
