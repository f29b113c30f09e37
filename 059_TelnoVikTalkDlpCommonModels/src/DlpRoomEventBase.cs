using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Базовый тип для событий внутри комнаты
/// </summary>
public abstract class DlpRoomEventBase : DlpEventBase
{
    /// <summary>
    /// Appended to the base log properties, so every room event logs its RoomName.
    /// </summary>
    public string RoomName { get; init; }

    /// <summary>
    /// Each override in the chain appends one pair, building the array from the root type outward.
    /// </summary>
    public override (string, object)[] LogProperties => base.LogProperties.Append(("RoomName", RoomName)).ToArray();

    /// <summary>
    /// Not added to log properties.
    /// </summary>
    public string SessionHall { get; init; }
}
