/*
 * Reports a missing screensaver as a NotFoundException and keeps its key as a property.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Screensavers;

public class KioskScreensaverNotFoundException : NotFoundException
{
    /// <summary>
    /// The details key is screensaverKey but the log placeholder is kioskScreensaverKey; the same
    /// value fills both.
    /// </summary>
    public KioskScreensaverNotFoundException(string screensaverKey)
        : base(ErrorCodes.Kiosks.ScreensaverNotFound, new Dictionary<string, object?> {{"screensaverKey", screensaverKey}}, $"Заставка {screensaverKey} не найдена", LogLevel.Warning, "Заставка {kioskScreensaverKey} не найдена", screensaverKey)
    {
        ScreensaverKey = screensaverKey;
    }

    public string ScreensaverKey { get; }
}
