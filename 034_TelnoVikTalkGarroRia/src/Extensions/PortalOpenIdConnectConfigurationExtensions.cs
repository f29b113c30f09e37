/*
 * Binds PortalOpenIdConnectConfiguration from the PortalOpenIdConnectSettings section and decodes
 * the certificate that configuration carries.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.GarroRia.Configuration;

namespace TelnoVik.Talk.GarroRia.Extensions;

public static class PortalOpenIdConnectConfigurationExtensions
{
    public static IServiceCollection AddPortalOpenIdConnectSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<PortalOpenIdConnectConfiguration>(configuration, "PortalOpenIdConnectSettings");
    }

    /// <summary>
    /// RsaCertificateBase64 must be valid Base64, or Convert.FromBase64String throws
    /// FormatException; each call builds a new X509Certificate2 from the decoded bytes.
    /// </summary>
    public static X509Certificate2 GetRsaCertificate(this PortalOpenIdConnectConfiguration configuration)
    {
        return new X509Certificate2(Convert.FromBase64String(configuration.RsaCertificateBase64));
    }
}
