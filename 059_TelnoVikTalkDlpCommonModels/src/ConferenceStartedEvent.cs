/*
 * Conference start event that adds nothing to its base except the ConferenceStarted type tag.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие начала конференции
/// </summary>
public sealed class ConferenceStartedEvent : DlpConferenceEventBase
{
    public override DlpEventType EventType => DlpEventType.ConferenceStarted;
}
