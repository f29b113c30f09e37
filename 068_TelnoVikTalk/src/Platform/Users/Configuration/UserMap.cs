/*
 * Maps User documents to the users collection and keeps the string Id as an ObjectId, which the
 * driver generates when the Id is empty. Disabled, Removed and Type are written even at their
 * defaults. Contacts read as an empty array when absent and are skipped on write when they equal
 * that default.
 */
using System;

using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Configuration;

internal class UserMap : MongoClassMap<User>
{
    public UserMap()
    {
        ToCollection("users");

        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId));

        // Registration is global and the first one wins, so these enums are stored by name
        // everywhere.
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<UserType>(BsonType.String));
        BsonSerializer.TryRegisterSerializer(new EnumSerializer<UserStatus>(BsonType.String));

        MapProperty(x => x.Disabled)
            .SetIgnoreIfDefault(false);

        MapProperty(x => x.Removed)
            .SetIgnoreIfDefault(false);

        MapProperty(x => x.Type)
            .SetIgnoreIfDefault(false);

        MapProperty(x => x.Contacts)
            .SetDefaultValue(Array.Empty<UserContact>())
            .SetIgnoreIfDefault(true);
    }
}
