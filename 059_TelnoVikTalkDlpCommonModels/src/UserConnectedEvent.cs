using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие подключения пользователя
/// </summary>
public sealed class UserConnectedEvent : DlpConferenceEventBase, ISessionIpEvent
{
    /// <summary>
    /// Not part of ISessionIpEvent; only connect and recording-opened events carry it.
    /// </summary>
    public string AppPlatform { get; init; }
    public override DlpEventType EventType => DlpEventType.UserConnected;

    /// <summary>
    /// Logs the connected user's id after the room and conference properties; ignored when
    /// serializing to JSON.
    /// </summary>
    [JsonIgnore] public override (string, object)[] LogProperties => base.LogProperties.Append(("UserId", User.UserId)).ToArray();

    /// <summary>
    /// Id сессии
    /// </summary>
    public string SessionId { get; init; }

    /// <summary>
    /// IpAddress сессии
    /// </summary>
    public string IpAddress { get; init; }

    /// <summary>
    /// Подключенный пользователь
    /// </summary>
    public DlpUser User { get; init; }
}
