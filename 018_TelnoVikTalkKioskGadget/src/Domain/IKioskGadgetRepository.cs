/*
 * Repository contract for KioskGadget documents, adding nothing to the extended repository.
 */
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public interface IKioskGadgetRepository : IExtendedRepository<KioskGadget>
    {
    }
}
