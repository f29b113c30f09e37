/*
 * Rejects group nesting deeper than a limit as a ConflictException; the caller passes the limit,
 * which appears as maxDeep in the details and in both texts.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Groups;

public class KioskGroupTooDeepException : ConflictException
{
    public KioskGroupTooDeepException(int maxDeep)
        : base(ErrorCodes.Kiosks.GroupTooDeep, new Dictionary<string, object?> {{"maxDeep", maxDeep}}, $"Большая вложенность групп, максимальная вложенность: {maxDeep}", LogLevel.Warning, "Большая вложенность групп, максимальная вложенность: {maxDeep}", maxDeep)
    {
    }
}
