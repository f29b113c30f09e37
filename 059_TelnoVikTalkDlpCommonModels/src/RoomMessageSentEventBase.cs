using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Базовый тип события отправки сообщения
/// </summary>
public abstract class RoomMessageSentEventBase : RoomMessageEventBase
{
    /// <summary>
    /// Сообщение
    /// </summary>
    public string Message { get; init; }
}
