/*
 * Makes UserPropertyType serialize as member-name strings instead of numbers.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration
{
    internal class UserPropertyTypeMap : MongoClassMap<UserPropertyType>
    {
        public UserPropertyTypeMap()
        {
            // The registration is global. Renaming a member changes stored values, and registering
            // twice throws.
            BsonSerializer.RegisterSerializer(new EnumSerializer<UserPropertyType>(BsonType.String));
        }
    }
}
