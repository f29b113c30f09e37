/*
 * Rejects a missing notification units field as a BadRequestException; fieldName is the subject of
 * the text, so "units" gives "units must be specified".
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.NotificationUnits;

public class KioskNotificationUnitsEmptyException : BadRequestException
{
    public KioskNotificationUnitsEmptyException(string fieldName)
        : base(ErrorCodes.Kiosks.NotificationUnitsEmpty, new Dictionary<string, object?> {{"fieldName", fieldName}}, $"{fieldName} должны быть указаны", LogLevel.Warning, "{fieldName} должны быть указаны", fieldName)
    {
    }
}
