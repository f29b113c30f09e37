/*
 * Configures how User documents are stored in the users collection. The string Id is generated as
 * an ObjectId and stored as one, the UserType and UserStatus enums are saved by name, and contacts
 * default to an empty array.
 */
using System;

using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Configuration
{
    internal class UserMap : MongoClassMap<User>
    {
        public UserMap()
        {
            ToCollection("users");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));

            // These registrations are global, so they affect every class that serializes these
            // enums, not only User. The driver throws if a serializer is already registered for
            // the type, so this map must be built only once per process.
            BsonSerializer.RegisterSerializer(new EnumSerializer<UserType>(MongoDB.Bson.BsonType.String));
            BsonSerializer.RegisterSerializer(new EnumSerializer<UserStatus>(MongoDB.Bson.BsonType.String));

            // Disabled, Removed and Type are always written, even at their default values false
            // and Normal.
            MapProperty(c => c.Disabled).SetIgnoreIfDefault(false);
            MapProperty(c => c.Removed).SetIgnoreIfDefault(false);
            MapProperty(c => c.Type).SetIgnoreIfDefault(false);
            // A document with no contacts field is read back with an empty array rather than null.
            MapProperty(c => c.Contacts).SetDefaultValue(Array.Empty<UserContact>()).SetIgnoreIfDefault(true);
        }
    }
}
