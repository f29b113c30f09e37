namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Базовый тип для событий DLP
/// </summary>
public abstract class DlpEventBase
{
    /// <summary>
    /// Пространство, в котором произошло событие
    /// </summary>
    public string DomainId { get; init; }

    /// <summary>
    /// Время события; по умолчанию время создания объекта
    /// </summary>
    public DateTimeOffset EventTime { get; init; } = DateTimeOffset.UtcNow;

    public abstract DlpEventType EventType { get; }

    /// <summary>
    /// The root of the chain of log properties that each derived type appends to.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public virtual (string, object)[] LogProperties => new (string, object)[] { ("DomainId", DomainId), ("EventType", EventType) };
}
