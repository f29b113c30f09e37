/*
 * Repository for KioskScreensaver documents with no members of its own; data access comes from
 * ExtendedRepository, using the client factory and MongoContext configuration passed to its
 * constructor.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.Kiosk.Models.Screensaver;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskScreensaverRepository : ExtendedRepository<KioskScreensaver>, IKioskScreensaverRepository
    {
        public KioskScreensaverRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }
}
