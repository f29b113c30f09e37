/*
 * A temporary key record that links a key string to a domain, a kiosk and a creation time. It is
 * stored through a repository bound to HeavyLoadMongoContext rather than the MongoContext
 * configuration the other repositories here use. Records are created through the static Create,
 * which forwards to the private constructor, and neither sets Id.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Data;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskTempKey : IHasPrimaryKey<string>
    {
        internal KioskTempKey()
        {
        }

        private KioskTempKey(string key, string domainId, DateTime createdAt, string kioskId)
        {
            Key = key;
            DomainId = domainId;
            CreatedAt = createdAt;
            KioskId = kioskId;
        }

        public string Id { get; private set; }
        public string Key { get; private set; }

        public string DomainId { get; private set; }
        public DateTime CreatedAt { get; private set; }
        public string KioskId { get; private set; }

        public static KioskTempKey Create(string key, string domainId, DateTime createdAt, string kioskId) => new(key, domainId, createdAt, kioskId);
    }

    public class KioskTempKeyRepository : MongoRepository<KioskTempKey, HeavyLoadMongoContext>
    {
        public KioskTempKeyRepository(HeavyLoadMongoContext db) : base(db)
        {
        }
    }
}
