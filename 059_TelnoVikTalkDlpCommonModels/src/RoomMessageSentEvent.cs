/*
 * Room message event that reuses sender, session and text from its bases, tagged RoomMessageSent.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие отправки сообщения
/// </summary>
public sealed class RoomMessageSentEvent : RoomMessageSentEventBase
{
    public override DlpEventType EventType => DlpEventType.RoomMessageSent;
}
