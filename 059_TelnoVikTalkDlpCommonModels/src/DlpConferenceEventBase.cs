/*
 * Base for events inside a conference, adding the conference key to the room data and log pairs.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Базовый тип для событий конференции
/// </summary>
public abstract class DlpConferenceEventBase : DlpRoomEventBase
{
    public string ConferenceKey { get; set; }

    /// <summary>
    /// Appends the key after the base pairs, so a null key still yields a pair.
    /// </summary>
    public override (string, object)[] LogProperties => base.LogProperties.Append(("ConferenceKey", ConferenceKey)).ToArray();
}
