using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;

/// <summary>
/// Состояние текущей записи, которая выводится в очередь, чтобы запустить запись в телеметристе.
/// </summary>
public record RecordingTask : BaseTask
{
    /// <summary>
    /// Links the task to its recording; several tasks may share one recording through retries.
    /// </summary>
    public string RecordingId { get; init; } = null!;
    public string DomainUrl { get; init; } = null!;
    public RecordingOptions Options { get; init; } = null!;
    /// <summary>
    /// GroupLabels are kept apart from the Labels inherited from BaseTask.
    /// </summary>
    public IReadOnlyCollection<KeyValuePair<string, string>> GroupLabels { get; init; } = [];
}
