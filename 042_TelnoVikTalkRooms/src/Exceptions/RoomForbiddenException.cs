/*
 * Forbidden-access exception for rooms, logged at warning level with the message placed into a
 * fixed Russian template.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Rooms.Exceptions;

public class RoomForbiddenException : ForbiddenAccessException
{
    public RoomForbiddenException(string message)
        : base(message, LogLevel.Warning, "Доступ в комнату запрещён - {errorMessage}", message)
    {
    }
}
