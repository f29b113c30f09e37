/*
 * Refuses ending an event on a kiosk as a ForbiddenAccessException, recording the kiosk key in the
 * details and in both the message and the log text.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskCheckOutDisabledException : ForbiddenAccessException
{
    public KioskCheckOutDisabledException(string kioskKey)
        : base(ErrorCodes.Kiosks.CheckOutDisabled, new Dictionary<string, object?> {{"kioskKey", kioskKey}}, $"Завершение события недоступно для киоска {kioskKey}", LogLevel.Warning, "Завершение события недоступно для киоска {kioskKey}", kioskKey)
    {
    }
}
