/*
 * Repository contract for KioskDaemon documents, with no extra members.
 */
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public interface IKioskRepository : IExtendedRepository<KioskDaemon>
    {
    }
}
