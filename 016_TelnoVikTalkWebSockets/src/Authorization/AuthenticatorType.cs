namespace TelnoVik.Talk.WebSockets.Authorization;

/// <summary>Keys of the IWsAuthenticator services: by the user's token, or by an API key.</summary>
public static class AuthenticatorType
{
    public const string Default = nameof(Default);
    public const string ApiKey = nameof(ApiKey);
}
