/*
 * Conference end event tagged ConferenceEnded.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие окончания конференции
/// </summary>
public sealed class ConferenceFinishedEvent : DlpConferenceEventBase
{
    public override DlpEventType EventType => DlpEventType.ConferenceEnded;

    /// <summary>
    /// Marked required, so every object initializer must set it, even if only to an empty array.
    /// </summary>
    public required DlpUser[] Participants { get; init; }
}
