/*
 * Repository for KioskWallpaper documents that declares nothing beyond its constructor, passing
 * the client factory and MongoContext configuration to ExtendedRepository for all data access.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.Kiosk.Models;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskWallpaperRepository : ExtendedRepository<KioskWallpaper>, IKioskWallpaperRepository
    {
        public KioskWallpaperRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }
}
