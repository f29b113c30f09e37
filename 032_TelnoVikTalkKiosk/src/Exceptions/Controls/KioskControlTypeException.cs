/*
 * Signals that a kiosk control of a given type could not be set, as a BadRequestException carrying
 * the type under the kioskControlType details key.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Controls;

public class KioskControlTypeException : BadRequestException
{
    public KioskControlTypeException(string kioskControlType)
        : base(ErrorCodes.Kiosks.ControlType, new Dictionary<string, object?> {{"kioskControlType", kioskControlType}}, $"Не удалось задать элемент управления с типом {kioskControlType}", LogLevel.Warning, "Не удалось задать элемент управления с типом {kioskControlType}", kioskControlType)
    {
    }
}
