/*
 * Registers the internal API key setting, read from the configuration value named
 * TalkInternalApiKey, and also exposes it as a plain singleton.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Host.Configuration;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class TalkInternalApiConfigurationExtensions
    {
        public static IServiceCollection AddTalkInternalApiSettings(
            this IServiceCollection dependencies,
            IConfiguration configuration)
        {
            dependencies.AddOptions<TalkInternalApiConfiguration>()
                        .Configure(opts =>
                            {
                                // This delegate runs when the options value is first read, not at
                                // registration. A missing key therefore throws
                                // ConfigurationException at that first resolution.
                                opts.TalkInternalApiKey = configuration.GetValue<string>(nameof(TalkInternalApiConfiguration.TalkInternalApiKey))
                                                          ?? throw new ConfigurationException("Не задан параметр TalkInternalApiKey");
                            });
            // Lets consumers depend on TalkInternalApiConfiguration directly. The singleton
            // returns the object held by the options value.
            dependencies.AddSingleton(sp => sp.GetRequiredService<Microsoft.Extensions.Options.IOptions<TalkInternalApiConfiguration>>().Value);
            return dependencies;
        }
    }
}
