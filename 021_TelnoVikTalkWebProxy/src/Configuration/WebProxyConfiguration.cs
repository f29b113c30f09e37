/*
 * Settings that switch the proxy on and supply its address and credentials.
 */
namespace TelnoVik.Talk.WebProxy.Configuration;

public class WebProxyConfiguration
{
    public bool IsEnabled { get; set; }
    public string? ProxyUrl { get; set; }
    public string? Login { get; set; }
    public string? Password { get; set; }
}
