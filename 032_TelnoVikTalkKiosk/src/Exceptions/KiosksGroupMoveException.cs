/*
 * Reports a failure to move the chosen kiosks into a group, carrying the group key in the data
 * map, the message and the log argument at warning level.
 */
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions
{
    public class KiosksGroupMoveException : ConflictException
    {
        public KiosksGroupMoveException(string groupKey)
            : base(ErrorCodes.Kiosks.GroupMove,
                   new Dictionary<string, object> {{"groupKey", groupKey}},
                   "Ошибка при перемещении выбранных киосков в группу " + groupKey,
                   LogLevel.Warning,
                   "Ошибка при перемещении выбранных киосков в группу {groupKey}",
                   new object[] {groupKey})
        {
        }
    }
}
