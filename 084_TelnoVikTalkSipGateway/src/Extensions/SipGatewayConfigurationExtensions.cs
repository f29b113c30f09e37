/*
 * Registers the gateway settings with dependency injection. One SipGatewayConfiguration is filled
 * from the configuration root, then from the SipGateway and Video sections, and then from the
 * HOSTNAME variable. It is exposed both as options and as a plain singleton. Certificate-resolver
 * and DDoS settings are registered from their own sections.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.SipGateway.Configuration;
using TelnoVik.Talk.Sip.Common.Configuration;

namespace TelnoVik.Talk.SipGateway.Extensions;

public static class SipGatewayConfigurationExtensions
{
    private const string EnvironmentHostNameParam = "HOSTNAME";

    public static IServiceCollection AddSipGatewaySettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        var sipGatewayConfigurationSection = configuration.GetSection("SipGateway");
        var sipVideoSection = configuration.GetSection("Video");
        // Each Bind and the Configure step are applied in the order they are registered. A key in
        // a later section overwrites the same key from the root or an earlier section, and the
        // HOSTNAME override, added last, wins over any bound SipHostName.
        dependencies.AddOptions<SipGatewayConfiguration>()
                    .Bind(configuration)
                    .Bind(sipGatewayConfigurationSection)
                    .Bind(sipVideoSection)
                    .Configure(opts =>
                               {
                                   var hostNameEnvItem = Environment.GetEnvironmentVariable(EnvironmentHostNameParam);
                                   if (!string.IsNullOrEmpty(hostNameEnvItem))
                                   {
                                       opts.SipHostName = hostNameEnvItem;
                                   }
                               });

        // Lets consumers take SipGatewayConfiguration directly. Every resolve returns the single
        // Value that IOptions builds once.
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<SipGatewayConfiguration>>().Value);

        // The certificate settings are given the same SipGateway section name that the gateway
        // settings are bound from.
        dependencies.AddOptions<CertificateResolverConfiguration>(configuration, "SipGateway");

        dependencies.AddOptions<SipDdosProtectionConfiguration>(configuration, "Ddos");
        return dependencies;
    }
}
