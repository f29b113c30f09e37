/*
 * Reports an unknown kiosk connection code as a NotFoundException, putting the code in the message
 * and the log template but passing no details dictionary.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.TempKeys;

public class KioskTempKeyNotFoundException : NotFoundException
{
    public KioskTempKeyNotFoundException(string kioskCode)
        : base(ErrorCodes.Kiosks.TempKeyNotFound, $"Код {kioskCode} для подключения к киоску не найден ", LogLevel.Warning, "Код {kioskCode} для подключения к киоску не найден ", kioskCode)
    {
    }
}
