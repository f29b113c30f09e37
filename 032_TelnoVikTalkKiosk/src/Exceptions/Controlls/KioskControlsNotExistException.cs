/*
 * Reports control ids that do not exist, storing the raw array under controlIds and the
 * comma-joined ids in both the message and the log argument.
 */
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Controlls
{
    public class KioskControlsNotExistException : ConflictException
    {
        public KioskControlsNotExistException(string[] notExistControlIds)
            : base(ErrorCodes.Kiosks.ControlsNotExist,
                   new Dictionary<string, object> {{"controlIds", notExistControlIds}},
                   $"Элементы управления с указанными идентификаторами не существуют ({string.Join(", ", notExistControlIds)})",
                   LogLevel.Warning,
                   "Элементы управления с указанными идентификаторами не существуют ({controlIdsString})",
                   new object[] {string.Join(", ", notExistControlIds)})
        {
        }
    }
}
