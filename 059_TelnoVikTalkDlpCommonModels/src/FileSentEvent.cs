using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие отправки файла в комнату
/// </summary>
public sealed class FileSentEvent : FileSentEventBase
{
    /// <summary>
    /// Only the event kind differs from the private variant.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RoomFileSent;
}
