/*
 * Reports that a kiosk is not activated yet as an UnprocessableEntityException, recording its key
 * under kioskKey and in both texts.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskNotActivatedException : UnprocessableEntityException
{
    public KioskNotActivatedException(string kioskKey)
        : base(ErrorCodes.Kiosks.DaemonNotActivated, new Dictionary<string, object?> {{"kioskKey", kioskKey}}, $"Киоск {kioskKey} не активирован", LogLevel.Warning, "Киоск {kioskKey} не активирован", kioskKey)
    {
    }
}
