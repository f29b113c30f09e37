/*
 * Reports a missing kiosk user as a NotFoundException; the id goes only into the log template, not
 * into the message or a details dictionary.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskUserNotFoundException : NotFoundException
{
    public KioskUserNotFoundException(string kioskUserId)
        : base(ErrorCodes.Kiosks.KioskUserNotFound, "Пользователь киоска не найден", LogLevel.Warning, "Пользователь киоска с ид {kioskUserId} не найден", kioskUserId)
    {
    }
}
