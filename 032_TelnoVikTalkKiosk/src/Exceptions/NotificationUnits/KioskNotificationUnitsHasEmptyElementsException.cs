/*
 * Rejects a notification units field that has an empty element, as a BadRequestException;
 * fieldName names the field in the details and both texts ("every element of fieldName must not be
 * empty").
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.NotificationUnits;

public class KioskNotificationUnitsHasEmptyElementsException : BadRequestException
{
    public KioskNotificationUnitsHasEmptyElementsException(string fieldName)
        : base(ErrorCodes.Kiosks.NotificationUnitsHasEmptyElements, new Dictionary<string, object?> {{"fieldName", fieldName}}, $"Каждый элемент {fieldName} не должен быть пустым", LogLevel.Warning, "Каждый элемент {fieldName} не должен быть пустым", fieldName)
    {
    }
}
