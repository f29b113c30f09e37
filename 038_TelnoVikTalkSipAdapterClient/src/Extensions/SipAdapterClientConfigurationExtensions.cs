/*
 * Registers the SIP adapter client settings: binds the SipAdapterClient section, overrides its
 * internal key from the TalkClient section, and exposes the result as a plain singleton.
 */
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.SipAdapter.Client.Configuration;

namespace TelnoVik.Talk.SipAdapter.Client.Extensions;

public static class SipAdapterClientConfigurationExtensions
{
    public static IServiceCollection AddSipAdapterClientSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        var section = configuration.GetSection("SipAdapterClient");
        // Configure runs after Bind and only when the options are first resolved, so the
        // TalkClient key replaces any key from the SipAdapterClient section, and a missing one
        // throws at that first resolution, not here.
        dependencies.AddOptions<SipAdapterClientConfiguration>().Bind(section).Configure(opts => { opts.TalkInternalApiKey = configuration.GetValue<string>("TalkClient:TalkInternalApiKey") ?? throw new ConfigurationException("Не задан параметр TalkInternalApiKey"); });
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<SipAdapterClientConfiguration>>().Value);
        return dependencies;
    }
}
