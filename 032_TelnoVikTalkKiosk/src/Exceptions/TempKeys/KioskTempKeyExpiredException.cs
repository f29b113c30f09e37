/*
 * Reports that a kiosk connection code is no longer valid, as an UnprocessableEntityException; the
 * code appears in the message and the log but no details dictionary is passed.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.TempKeys;

public class KioskTempKeyExpiredException : UnprocessableEntityException
{
    public KioskTempKeyExpiredException(string kioskCode)
        : base(ErrorCodes.Kiosks.TempKeyExpired, $"Код {kioskCode} для подключения к киоску не актуален", LogLevel.Warning, "Код {kioskCode} для подключения к киоску не актуален", kioskCode)
    {
    }
}
