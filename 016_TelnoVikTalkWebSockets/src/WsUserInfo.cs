namespace TelnoVik.Talk.WebSockets;

/// <summary>Who is on a socket, as an authenticator found: a signed-in user or an anonymous guest.</summary>
public class WsUserInfo
{
    public bool IsAnonymous { get; init; }
    public string? DomainId { get; init; }
    public string? UserId { get; init; }
    public string? UserKey { get; init; }
    public string? Login { get; init; }
    public string? AnonymousId { get; init; }
    public string? AnonymousName { get; set; }
    public string? SignInToken { get; init; }
}
