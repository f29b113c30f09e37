/*
 * Maps KioskGroup to the kioskGroups collection. The string Id is stored as a native ObjectId and
 * is generated when empty on insert, and both DomainId and GroupKey must be present.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Configuration
{
    public class KioskGroupMap : MongoClassMap<KioskGroup>
    {
        public KioskGroupMap()
        {
            ToCollection("kioskGroups");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.DomainId).SetIsRequired(true);
            MapProperty(x => x.GroupKey).SetIsRequired(true);
        }
    }
}
