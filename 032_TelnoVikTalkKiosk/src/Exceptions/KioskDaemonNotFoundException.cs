/*
 * Reports a missing kiosk as a NotFoundException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskDaemonNotFoundException : NotFoundException
{
    /// <summary>
    /// A non-null message replaces only the user-facing text; the details and log template still
    /// use kioskRef.
    /// </summary>
    public KioskDaemonNotFoundException(string kioskRef, string? message = null)
        : base(ErrorCodes.Kiosks.DaemonNotFound, new Dictionary<string, object?> {{"kioskRef", kioskRef}}, message ?? $"Киоск {kioskRef} не найден", LogLevel.Warning, "Киоск {kioskRef} не найден", kioskRef)
    {
    }
}
