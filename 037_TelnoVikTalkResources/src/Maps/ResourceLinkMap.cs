/*
 * MongoDB class map that stores resource links in the resourceLinks collection.
 */
using System;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Maps
{
    public class ResourceLinkMap : Backyard.Data.MongoDb.MongoClassMap<ResourceLink>
    {
        public ResourceLinkMap()
        {
            ToCollection("resourceLinks");
            // The string id is generated as an ObjectId and stored as a BSON ObjectId.
            MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            // Both type enums are stored by name, so renaming a ResourceType member stops stored
            // documents from matching it.
            MapMember(d => d.TargetType).SetSerializer(new EnumSerializer<ResourceType>(MongoDB.Bson.BsonType.String));
            MapMember(d => d.SourceType).SetSerializer(new EnumSerializer<ResourceType>(MongoDB.Bson.BsonType.String));
        }
    }
}
