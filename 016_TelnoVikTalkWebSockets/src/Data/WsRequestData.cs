namespace TelnoVik.Talk.WebSockets.Data;

public class WsConnectRequest
{
    public int? ApiVersion { get; init; }
    public string? ClientId { get; init; }
    public string? ClientType { get; init; }
    public string? WebAppVersion { get; init; }
}

/// <summary>
/// The credentials of "connect" and "auth": a domain's sign-in token, or an application's API key.
/// </summary>
public class WsAuthenticateRequestData
{
    public string? DomainId { get; init; }
    public string? Token { get; init; }
    public string? ApiKey { get; init; }
}

public class WsAuthenticateResponseData
{
    public string SessionId { get; init; } = null!;
    public string? AnonymousId { get; init; }
}

public class WsSetDeviceTypeRequest
{
    public string DeviceType { get; init; } = null!;
}

public class WsChangeAnonymousNameRequest
{
    public string NewName { get; init; } = null!;
}
