using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models.RecordingEvents;

/// <summary>
/// Событие окончания записи
/// </summary>
public class RecordingStoppedEvent : DlpConferenceEventBase
{
    /// <summary>
    /// Has no availability or auto flags, unlike the start event.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RecordingStopped;

    /// <summary>
    /// Тип записи
    /// </summary>
    public RecordingType RecordingType { get; init; }

    /// <summary>
    /// Пользователь, остановивший запись
    /// </summary>
    public DlpUser Initiator { get; init; }

    /// <summary>
    /// Ключ записи
    /// </summary>
    public string RecordingKey { get; init; }
}
