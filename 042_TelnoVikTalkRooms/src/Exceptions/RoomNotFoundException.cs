/*
 * Not-found exception for rooms, logged at warning level with the message placed into a fixed
 * Russian template.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Rooms.Exceptions;

public class RoomNotFoundException : NotFoundException
{
    public RoomNotFoundException(string message)
        : base(message, LogLevel.Warning, "Комната не найдена - {errorMessage}", message)
    {
    }
}
