/*
 * Reports that a kiosk is currently in a conference as an UnprocessableEntityException, with the
 * kiosk key in the details and in both texts.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskInConferenceException : UnprocessableEntityException
{
    public KioskInConferenceException(string kioskKey)
        : base(ErrorCodes.Kiosks.DaemonInConference, new Dictionary<string, object?> {{"kioskKey", kioskKey}}, $"Киоск {kioskKey} находится в конференции", LogLevel.Warning, "Киоск {kioskKey} находится в конференции", kioskKey)
    {
    }
}
