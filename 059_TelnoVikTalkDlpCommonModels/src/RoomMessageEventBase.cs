using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Базовый тип события связанного с сообщением 
/// </summary>
public abstract class RoomMessageEventBase : DlpConferenceEventBase, ISessionIpEvent
{
    /// <summary>
    /// Отправитель сообщения
    /// </summary>
    public DlpUser Sender { get; init; }

    /// <summary>
    /// Satisfies ISessionIpEvent for every message and file event derived from this type.
    /// </summary>
    public string SessionId { get; init; }
    public string IpAddress { get; init; }

    /// <summary>
    /// Id сообщения
    /// </summary>
    public string MessageId { get; init; }
}
