/*
 * Portal connection settings: an API key, service-user credentials and a Valdavo address, all
 * init-only and empty by default.
 */
namespace TelnoVik.Talk.GarroRia.Configuration;

public class PortalServiceConfiguration
{
    public string PortalApiKey { get; init; } = string.Empty;
    public string PortalUserLogin { get; init; } = string.Empty;
    public string PortalUserPassword { get; init; } = string.Empty;
    public string ValdavoUri { get; init; } = string.Empty;
}
