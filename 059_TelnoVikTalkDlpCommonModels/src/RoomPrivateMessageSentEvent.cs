using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие приватного сообщения
/// </summary>
public sealed class RoomPrivateMessageSentEvent : RoomMessageSentEventBase
{
    /// <summary>
    /// Получатель сообщения
    /// </summary>
    public DlpUser Recipient { get; init; }

    /// <summary>
    /// Distinguished from the public message only by this kind and Recipient.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RoomPrivateMessageSent;
}
