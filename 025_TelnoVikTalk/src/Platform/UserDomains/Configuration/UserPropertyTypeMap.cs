/*
 * Registers a process-wide serializer that stores UserPropertyType by name. Renaming a member
 * therefore breaks reading values already stored.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class UserPropertyTypeMap : MongoClassMap<UserPropertyType>
    {
        public UserPropertyTypeMap()
        {
            BsonSerializer.TryRegisterSerializer(new EnumSerializer<UserPropertyType>(MongoDB.Bson.BsonType.String));
        }
    }
}
