/*
 * Reports an error while handling a kiosk notification unit as a ConflictException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk.Exceptions.NotificationUnits;

public class KioskNotificationUnitException : ConflictException
{
    /// <summary>
    /// The unit object itself goes into the details and the log arguments, while the default
    /// message embeds it through its ToString; a non-null message replaces that text.
    /// </summary>
    public KioskNotificationUnitException(KioskNotificationUnit notificationUnit, string? message = null)
        : base(ErrorCodes.Kiosks.NotificationUnit, new Dictionary<string, object?> {{"notificationUnit", notificationUnit}}, message ?? $"Ошибка при работе с юнитом уведомления {notificationUnit}", LogLevel.Warning, "Ошибка при работе с юнитом уведомления {notificationUnit}", notificationUnit)
    {
    }
}
