/*
 * Reports control ids that do not exist as a ConflictException whose details hold the original
 * array.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Controls;

public class KioskControlsNotExistException : ConflictException
{
    /// <summary>
    /// The ids are joined with ", " for both texts, so ["a","b"] shows as (a, b) and an empty array
    /// as ().
    /// </summary>
    public KioskControlsNotExistException(string[] notExistControlIds)
        : base(ErrorCodes.Kiosks.ControlsNotExist, new Dictionary<string, object?> {{"controlIds", notExistControlIds}}, $"Элементы управления с указанными идентификаторами не существуют ({string.Join(", ", notExistControlIds)})", LogLevel.Warning, "Элементы управления с указанными идентификаторами не существуют ({controlIdsString})", string.Join(", ", notExistControlIds))
    {
    }
}
