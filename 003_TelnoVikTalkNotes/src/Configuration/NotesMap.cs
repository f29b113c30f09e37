/*
 * Maps notes to the notes collection.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Notes.Models;

namespace TelnoVik.Talk.Notes.Configuration
{
    internal class NotesMap : MongoClassMap<Note>
    {
        public NotesMap()
        {
            ToCollection("notes");
            // Unset ids get a new ObjectId string; the string is stored as a BSON ObjectId, so any
            // assigned id must be valid hex.
            MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        }
    }
}
