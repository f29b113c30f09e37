/*
 * Conflict error for a gadget whose data could not be updated, keyed by gadget id in the error
 * data and in the Warning-level log message.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Gadget.Exceptions;

public class KioskGadgetUpdateException : ConflictException
{
    public KioskGadgetUpdateException(string gadgetId)
        : base(ErrorCodes.Kiosks.UpdateFailed, new Dictionary<string, object?> {{"gadgetId", gadgetId}}, $"Ошибка при обновлении данных гаджета {gadgetId}", LogLevel.Warning, "Ошибка при обновлении данных гаджета {gadgetId}", gadgetId)
    {
    }
}
