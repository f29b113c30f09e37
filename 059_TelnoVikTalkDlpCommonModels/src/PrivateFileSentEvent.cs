using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие отправки приватного файла
/// </summary>
public sealed class PrivateFileSentEvent : FileSentEventBase
{
    /// <summary>
    /// Shares the file payload with the public variant; adds Recipient.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RoomPrivateFileSent;

    /// <summary>
    /// Получатель файла
    /// </summary>
    public DlpUser Recipient { get; init; }
}
