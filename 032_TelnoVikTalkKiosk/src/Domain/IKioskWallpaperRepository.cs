/*
 * Repository contract for KioskWallpaper documents, with no extra members.
 */
using TelnoVik.Talk.Kiosk.Models;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public interface IKioskWallpaperRepository : IExtendedRepository<KioskWallpaper>
    {
    }
}
