/*
 * Reports a failure to update a kiosk's data as a ConflictException; the value is recorded under
 * kioskId rather than kioskKey.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskUpdateException : ConflictException
{
    public KioskUpdateException(string kioskId)
        : base(ErrorCodes.Kiosks.UpdateFailed, new Dictionary<string, object?> {{"kioskId", kioskId}}, $"Ошибка при обновлении данных киоска {kioskId}", LogLevel.Warning, "Ошибка при обновлении данных киоска {kioskId}", kioskId)
    {
    }
}
