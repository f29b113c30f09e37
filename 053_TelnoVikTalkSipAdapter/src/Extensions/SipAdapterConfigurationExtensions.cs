/*
 * Binds the SipAdapter section to options, overriding HostName from the environment and the API
 * key from the TalkClient section, and exposes the result as a SipAdapterConfiguration singleton.
 * Also registers the DDoS and certificate option sections and builds the HTTPS endpoint string.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Sip.Common.Configuration;
using TelnoVik.Talk.SipAdapter.Configuration;

namespace TelnoVik.Talk.SipAdapter.Extensions;

internal static class SipAdapterConfigurationExtensions
{
    public static IServiceCollection AddSipAdapterSettings(
        this IServiceCollection dependencies,
        IConfiguration configuration)
    {
        var configurationSection = configuration.GetSection("SipAdapter");
        dependencies.AddOptions<SipAdapterConfiguration>()
                    .Bind(configurationSection)
                    .Configure(opts =>
                    {
                        const string environmentHostNameParam = "HOSTNAME";
                        var envHostname = Environment.GetEnvironmentVariable(environmentHostNameParam);
                        // A non-empty HOSTNAME environment variable overrides the bound HostName;
                        // an empty or missing one keeps it.
                        if (!string.IsNullOrEmpty(envHostname))
                            opts.HostName = envHostname;

                        // Always replaces any value bound from the SipAdapter section; a missing
                        // TalkClient key throws when the options are first resolved.
                        opts.TalkInternalApiKey = configuration.GetValue<string>("TalkClient:TalkInternalApiKey")
                                                  ?? throw new ConfigurationException("Не задан параметр TalkInternalApiKey");
                    });

        // Consumers take SipAdapterConfiguration directly and share the instance built at first
        // resolution.
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<SipAdapterConfiguration>>().Value);

        dependencies.AddOptions<SipDdosProtectionConfiguration>(configuration, "Ddos");

        // Certificate settings are read from the same SipAdapter section.
        dependencies.AddOptions<CertificateResolverConfiguration>(configuration, "SipAdapter");

        return dependencies;
    }

    public static string EndPoint(this SipAdapterConfiguration configuration, string hostName)
    {
        // The port is always written out, even 443; an unset HttpsPort gives port 0.
        return $"https://{hostName}:{configuration.HttpsPort}";
    }
}
