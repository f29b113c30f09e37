using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models.RecordingEvents;

/// <summary>
/// Событие "Открыли запись"
/// </summary>
public sealed class RecordingOpenedEvent : DlpEventBase
{
    /// <summary>
    /// Derives straight from DlpEventBase, so no room or conference key is logged for this event.
    /// </summary>
    public string AppPlatform { get; init; }

    /// <summary>
    /// Пользователь, открывший запись
    /// </summary>
    public DlpUser User { get; init; }

    /// <summary>
    /// Путь до записи на диске
    /// </summary>
    public string RecordingPath { get; init; }

    /// <summary>
    /// RecordingPath points to the recording on disk, not a room.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RecordingOpened;

    /// <summary>
    /// IpAddress пользователя
    /// </summary>
    public string IpAddress { get; init; }
}
