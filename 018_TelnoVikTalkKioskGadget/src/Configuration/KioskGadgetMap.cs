/*
 * Maps KioskGadget onto the "kioskGadgets" collection, where the string Id is stored as an
 * ObjectId and generated on insert, and DomainId must be present.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Kiosk.Gadget.Domain;

namespace TelnoVik.Talk.Kiosk.Gadget.Configuration
{
    public class KioskGadgetMap : MongoClassMap<KioskGadget>
    {
        public KioskGadgetMap()
        {
            ToCollection("kioskGadgets");
            MapIdMember(x => x.Id)
                .SetIdGenerator(StringObjectIdGenerator.Instance)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
            MapProperty(x => x.DomainId).SetIsRequired(true);
            // Status is written even at its default, NotActivated, so new gadgets store it
            // explicitly.
            MapProperty(x => x.Status).SetIgnoreIfDefault(false);
        }
    }
}
