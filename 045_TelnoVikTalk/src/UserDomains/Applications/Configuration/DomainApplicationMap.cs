/*
 * Maps DomainApplication to the "applications" collection. The string Id is stored as a BSON
 * ObjectId, and DomainId, Key and Token are required fields.
 */
using JetBrains.Annotations;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using Backyard.Data.MongoDb;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Applications.Configuration
{
    [UsedImplicitly]
    public class DomainApplicationMap : MongoClassMap<DomainApplication>
    {
        public DomainApplicationMap()
        {
            ToCollection("applications");
            // StringObjectIdGenerator fills an empty Id with a new ObjectId string on insert, and
            // the ObjectId-represented StringSerializer lets the class keep a plain string.
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.DomainId).SetIsRequired(true);
            MapProperty(x => x.Key).SetIsRequired(true);
            MapProperty(x => x.Token).SetIsRequired(true);

            // This registration is global, so every ScopeType value serialized anywhere is written
            // as its name rather than its number.
            BsonSerializer.RegisterSerializer(new EnumSerializer<ScopeType>(MongoDB.Bson.BsonType.String));
        }
    }
}
