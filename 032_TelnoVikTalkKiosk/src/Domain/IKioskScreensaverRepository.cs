/*
 * Repository contract for KioskScreensaver documents, with no extra members.
 */
using TelnoVik.Talk.Kiosk.Models.Screensaver;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public interface IKioskScreensaverRepository : IExtendedRepository<KioskScreensaver>
    {
    }
}
