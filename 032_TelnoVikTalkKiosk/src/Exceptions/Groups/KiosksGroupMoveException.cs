/*
 * Reports a failure to move selected kiosks into a group as a ConflictException; only the target
 * groupKey is recorded, not which kiosks were being moved.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Groups;

public class KiosksGroupMoveException : ConflictException
{
    public KiosksGroupMoveException(string groupKey)
        : base(ErrorCodes.Kiosks.GroupMove, new Dictionary<string, object?> {{"groupKey", groupKey}}, $"Ошибка при перемещении выбранных киосков в группу {groupKey}", LogLevel.Warning, "Ошибка при перемещении выбранных киосков в группу {groupKey}", groupKey)
    {
    }
}
