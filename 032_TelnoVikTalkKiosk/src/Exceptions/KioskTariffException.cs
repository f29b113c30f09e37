/*
 * Reports a tariff problem as a BadRequestException; the caller's message serves as both the user
 * text and the log template.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskTariffException : BadRequestException
{
    public KioskTariffException(string message)
        : base(ErrorCodes.Kiosks.WrongTariff, message, LogLevel.Warning, message)
    {
    }
}
