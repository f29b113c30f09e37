using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Событие отключения пользователя
/// </summary>
public sealed class UserDisconnectedEvent : DlpConferenceEventBase, ISessionIpEvent
{
    /// <summary>
    /// Mirrors the connect event, without AppPlatform.
    /// </summary>
    public override DlpEventType EventType => DlpEventType.UserDisconnected;

    /// <summary>
    /// Logs the disconnected user's id after the room and conference properties; reads User.UserId,
    /// so User must be set.
    /// </summary>
    public override (string, object)[] LogProperties => base.LogProperties.Append(("UserId", User.UserId)).ToArray();

    /// <summary>
    /// Id сессии
    /// </summary>
    public string SessionId { get; init; }

    /// <summary>
    /// IpAddress сессии
    /// </summary>
    public string IpAddress { get; init; }

    /// <summary>
    /// Отключенный пользователь
    /// </summary>
    public DlpUser User { get; init; }
}
