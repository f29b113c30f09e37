/*
 * Refuses to put a kiosk group inside a given parent group, as a ConflictException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Groups;

public class KioskGroupCycleException : ConflictException
{
    /// <summary>
    /// Argument order matters: groupKey then parentKey fill the two log placeholders by position.
    /// </summary>
    public KioskGroupCycleException(string groupKey, string parentKey)
        : base(ErrorCodes.Kiosks.GroupCycle, new Dictionary<string, object?> {{"groupKey", groupKey}, {"parentKey", parentKey}}, $"Группа {groupKey} не может быть добавлена в группу {parentKey}", LogLevel.Warning, "Группа {groupKey} не может быть добавлена в группу {parentKey}", groupKey, parentKey)
    {
    }
}
