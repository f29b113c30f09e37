/*
 * Registers the MongoDB mapping for note links, storing the link Type as its enum name string.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;

namespace TelnoVik.Talk.Notes.Configuration
{
    public class NoteLinkMap : MongoClassMap<NoteLink>
    {
        public NoteLinkMap()
        {
            // SetIgnoreIfDefault(false) keeps Conference, the zero default, from being dropped
            // when a link is written.
            MapMember(d => d.Type).SetSerializer(new EnumSerializer<NoteLinkTargetType>(MongoDB.Bson.BsonType.String)).SetIgnoreIfDefault(false);
        }
    }
}
