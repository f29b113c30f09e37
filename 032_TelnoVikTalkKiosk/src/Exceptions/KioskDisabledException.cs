/*
 * Reports a blocked kiosk as a BadRequestException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskDisabledException : BadRequestException
{
    /// <summary>
    /// A non-null message overrides only the user-facing text; the details and log template keep
    /// kioskKey.
    /// </summary>
    public KioskDisabledException(string kioskKey, string? message = null)
        : base(ErrorCodes.Kiosks.DaemonDisabled, new Dictionary<string, object?> {{"kioskKey", kioskKey}}, message ?? $"Киоск {kioskKey} заблокирован", LogLevel.Warning, "Киоск {kioskKey} заблокирован", kioskKey)
    {
    }
}
