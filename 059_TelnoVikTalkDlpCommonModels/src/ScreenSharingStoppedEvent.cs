using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие окончания шаринга
/// </summary>
public class ScreenSharingStoppedEvent : DlpConferenceEventBase
{
    /// <summary>
    /// Actor names the participant linked to the stop.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.ScreenSharingStopped;

    /// <summary>
    /// Участник, связанный с окончанием шаринга
    /// </summary>
    public DlpUser Actor { get; init; }
}
