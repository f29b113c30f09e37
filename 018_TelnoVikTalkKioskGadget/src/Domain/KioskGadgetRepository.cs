/*
 * Mongo-backed KioskGadget repository; all of its behaviour comes from ExtendedRepository, built
 * from the client factory and the MongoContext configuration.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public class KioskGadgetRepository : ExtendedRepository<KioskGadget>, IKioskGadgetRepository
    {
        public KioskGadgetRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }
}
