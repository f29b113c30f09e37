namespace TelnoVik.Talk.WebSockets.Data;

public class WsConnectRequest
{
    public int? ApiVersion { get; init; }
    public string? ClientId { get; init; }
    public string? ClientType { get; init; }
    public string? WebAppVersion { get; init; }
}

public class WsAuthenticateRequestData
{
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
