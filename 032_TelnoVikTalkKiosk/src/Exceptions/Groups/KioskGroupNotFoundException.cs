/*
 * Reports a missing kiosk group as a NotFoundException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Groups;

public class KioskGroupNotFoundException : NotFoundException
{
    public KioskGroupNotFoundException(string groupKey)
        : base(ErrorCodes.Kiosks.GroupNotFound, new Dictionary<string, object?> {{"groupKey", groupKey}}, $"Группа киоска не найдена: {groupKey}", LogLevel.Warning, "Группа киоска не найдена: {groupKey}", groupKey)
    {
        GroupKey = groupKey;
    }

    /// <summary>
    /// Keeps the missing key as a typed property for code that catches this exception.
    /// </summary>
    public string GroupKey { get; }
}
