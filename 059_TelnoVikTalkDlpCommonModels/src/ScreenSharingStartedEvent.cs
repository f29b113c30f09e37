using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие начала шаринга
/// </summary>
public class ScreenSharingStartedEvent : DlpConferenceEventBase
{
    /// <summary>
    /// Actor is not required and is not added to log properties.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.ScreenSharingStarted;

    /// <summary>
    /// Кто начал шарить экран
    /// </summary>
    public DlpUser Actor { get; init; }
}
