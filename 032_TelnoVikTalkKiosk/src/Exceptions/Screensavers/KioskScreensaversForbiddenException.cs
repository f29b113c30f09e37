/*
 * Reports that kiosk screensavers are not available in the current domain, as a
 * ForbiddenAccessException without arguments or details.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Screensavers;

public class KioskScreensaversForbiddenException : ForbiddenAccessException
{
    public KioskScreensaversForbiddenException()
        : base(ErrorCodes.Kiosks.ScreensaversForbidden, "Заставки для киосков не доступны в текущем домене", LogLevel.Warning)
    {
    }
}
