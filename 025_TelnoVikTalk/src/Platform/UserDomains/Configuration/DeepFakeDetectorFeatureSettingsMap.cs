/*
 * Registers a string serializer for DeepFakeDetectorStorageType when this map is built. Storage
 * types are then saved by name rather than as numbers, and the class map itself keeps its
 * defaults.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

internal class DeepFakeDetectorFeatureSettingsMap : MongoClassMap<DeepFakeDetectorFeatureSettings>
{
    public DeepFakeDetectorFeatureSettingsMap()
    {
        BsonSerializer.TryRegisterSerializer<DeepFakeDetectorStorageType>(new EnumSerializer<DeepFakeDetectorStorageType>(BsonType.String)); // serialize as string
    }
}
