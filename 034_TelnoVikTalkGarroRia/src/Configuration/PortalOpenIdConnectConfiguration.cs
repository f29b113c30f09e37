namespace TelnoVik.Talk.GarroRia.Configuration;

/// <summary>
/// Portal identity server settings, bound from the "PortalOpenIdConnectSettings" section; the certificate signs the
/// trusted-token JWT.
/// </summary>
public class PortalOpenIdConnectConfiguration
{
    public string ClientId { get; init; } = string.Empty;
    public string ClientSecret { get; init; } = string.Empty;
    public string IdentityServiceUri { get; init; } = string.Empty;
    public string RsaCertificateBase64 { get; init; } = string.Empty;
}
