using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models.RecordingEvents;

/// <summary>
/// Событие "Запись готова"
/// </summary>
public sealed class RecordingReadyEvent : DlpRoomEventBase
{
    /// <summary>
    /// A room event with its own init-only ConferenceKey, since it does not derive from the
    /// conference base.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.RecordingReady;

    /// <summary>
    /// Пользователь, запустивший запись
    /// </summary>
    public DlpUser CreatedBy { get; init; }

    /// <summary>
    /// Путь до записи на диске
    /// </summary>
    public string RecordPath { get; init; }

    /// <summary>
    /// Init-only, unlike the settable ConferenceKey on conference events.
    /// </summary>
    public string ConferenceKey { get; init; }

    /// <summary>
    /// Ключ записи
    /// </summary>
    public string RecordingKey { get; init; }

    /// <summary>
    /// Adds ConferenceKey to logs the same way the conference base does.
    /// </summary>
    public override (string, object)[] LogProperties => base.LogProperties.Append(("ConferenceKey", ConferenceKey)).ToArray();
}
