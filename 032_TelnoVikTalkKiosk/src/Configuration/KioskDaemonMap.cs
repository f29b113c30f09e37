/*
 * Sets how KioskDaemon documents are stored in the kioskDaemons collection. The string Id is kept
 * as a native ObjectId and is generated on insert, DomainId is required, and Status is always
 * written.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Kiosk.Domain;

namespace TelnoVik.Talk.Kiosk.Configuration
{
    public class KioskDaemonMap : MongoClassMap<KioskDaemon>
    {
        public KioskDaemonMap()
        {
            ToCollection("kioskDaemons");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.DomainId).SetIsRequired(true);
            // Status is written even when it holds the enum's default value, so the field is
            // present in each stored document.
            MapProperty(x => x.Status).SetIgnoreIfDefault(false);
        }
    }
}
