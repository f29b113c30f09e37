/*
 * Reports that a kiosk is already activated as an EntityAlreadyExistsException; the log template
 * words it slightly differently from the message and names the key explicitly.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskDaemonAlreadyActivatedException : EntityAlreadyExistsException
{
    public KioskDaemonAlreadyActivatedException(string kioskKey)
        : base(ErrorCodes.Kiosks.DaemonAlreadyActivated, new Dictionary<string, object?> {{"kioskKey", kioskKey}}, $"Киоск уже активирован {kioskKey}", LogLevel.Warning, "Киоск с ключом {kioskKey} уже активирован", kioskKey)
    {
    }
}
