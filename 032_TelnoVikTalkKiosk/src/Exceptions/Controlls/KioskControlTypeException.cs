/*
 * Reports a kiosk control type that could not be applied, passing the base exception an error
 * code, a data map keyed kioskControlType and a warning log level.
 */
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Controlls
{
    public class KioskControlTypeException : BadRequestException
    {
        public KioskControlTypeException(string kioskControlType)
            : base(ErrorCodes.Kiosks.ControlType,
                   new Dictionary<string, object> {{"kioskControlType", kioskControlType}},
                   $"Не удалось задать элемент управления с типом {kioskControlType}",
                   LogLevel.Warning,
                   "Не удалось задать элемент управления с типом {kioskControlType}",
                   new object[] {kioskControlType})
        {
        }
    }
}
