using System.Net.WebSockets;
using TelnoVik.Talk.Common.Data;

namespace TelnoVik.Talk.WebSockets;

/// <summary>
/// A connected client after "connect": its user, socket, client and device; destroyed when the socket goes away or
/// another connection takes the session over.
/// </summary>
public class WsUserSession
{
    public WsUserSession(string uniqueId, WsUserInfo user, WsBackChannel backChannel, string clientId, string? clientType, int apiVersion, string? webAppVersion)
    {
        UniqueId = uniqueId;
        User = user;
        BackChannel = backChannel;
        ClientId = clientId;
        ClientType = clientType;
        ApiVersion = apiVersion;
        WebAppVersion = webAppVersion;
    }

    public string UniqueId { get; }
    public WsUserInfo User { get; private set; }
    public WsBackChannel BackChannel { get; }
    public string ClientId { get; }
    public string? ClientType { get; }
    public int ApiVersion { get; }
    public string? WebAppVersion { get; }
    public DeviceType DeviceType { get; private set; } = DeviceType.Unknown;
    public bool IsAnonymous => User.IsAnonymous;

    /// <summary>Why the session ended; null while it lives.</summary>
    public WebSocketError? DestroyReason { get; private set; }

    public void SetDeviceType(DeviceType deviceType)
    {
        DeviceType = deviceType;
    }

    public void UpdateUserInfo(WsUserInfo user)
    {
        User = user;
    }

    public void ChangeAnonymousName(string newName)
    {
        User.AnonymousName = newName;
    }

    public void Destroy(WebSocketError reason)
    {
        DestroyReason = reason;
    }
}
