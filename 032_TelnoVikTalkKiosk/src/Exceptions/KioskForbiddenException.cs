/*
 * Denies kiosks to a domain user as a ForbiddenAccessException that takes no arguments and passes
 * no details dictionary.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskForbiddenException : ForbiddenAccessException
{
    public KioskForbiddenException()
        : base(ErrorCodes.Kiosks.KioskForbidden, "Киоски не доступны пользователю домена", LogLevel.Warning)
    {
    }
}
