using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models.RecordingEvents;

/// <summary>
/// Событие старта записи
/// </summary>
public class RecordingStartedEvent : DlpConferenceEventBase
{
    /// <summary>
    /// RecordingKey links this event to the matching stopped and ready events.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RecordingStarted;

    /// <summary>
    /// Тип записи
    /// </summary>
    public RecordingType RecordingType { get; init; }

    /// <summary>
    /// Пользователь, запустивший запись
    /// </summary>
    public DlpUser Initiator { get; init; }

    /// <summary>
    /// Nullable: null means the value was not supplied, distinct from false.
    /// </summary>
    public bool? IsAvailableForAbsentUsers { get; init; }

    /// <summary>
    /// Nullable for the same reason; null is neither auto nor manual.
    /// </summary>
    public bool? IsAutoRecording { get; init; }

    /// <summary>
    /// Ключ записи
    /// </summary>
    public string RecordingKey { get; init; }

    /// <summary>
    /// Only the start event carries Path here; the ready event uses RecordPath.
    /// </summary>
    public string Path { get; init; }
}
