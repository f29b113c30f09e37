/*
 * Repository for KioskDaemon documents that adds no members of its own; all behavior comes from
 * ExtendedRepository and the shared MongoContext configuration.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskRepository : ExtendedRepository<KioskDaemon>, IKioskRepository
    {
        public KioskRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }
}
