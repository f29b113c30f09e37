/*
 * Maps the abstract File type to the "files" collection so both subtypes share it, keeps the
 * string id as an ObjectId, and marks three fields as required.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using Backyard.Data.MongoDb;
using TelnoVik.Talk.Files.Domain;

namespace TelnoVik.Talk.Files.Configuration
{
    public class FileMap : MongoClassMap<File>
    {
        public FileMap()
        {
            ToCollection("files");
            // Document and Image are registered here so records read from the shared collection
            // can be mapped back to their concrete subtype.
            AddKnownType(typeof(Document));
            AddKnownType(typeof(Image));

            // The generator fills Id on insert, and the serializer stores the string as a BSON
            // ObjectId.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.DomainId)
                .SetIsRequired(true);
            MapProperty(x => x.Key)
                .SetIsRequired(true);
            MapProperty(x => x.FilePath)
                .SetIsRequired(true);
        }
    }
}
