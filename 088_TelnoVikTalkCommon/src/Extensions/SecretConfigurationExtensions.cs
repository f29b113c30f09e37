/*
 * Registers SecretConfiguration with its SecretKey read from "Calendar:HidingSecreteKey", falling
 * back to an empty string when the key is absent.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class SecretConfigurationExtensions
    {
        public static IServiceCollection AddSecretSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            dependencies.AddOptions<SecretConfiguration>()
                        .Configure(opts =>
                                   {
                                       opts.SecretKey = configuration.GetValue<string>("Calendar:HidingSecreteKey") ?? "";
                                   });
            // Also exposes the resolved options value as a singleton, so consumers can inject
            // SecretConfiguration directly instead of IOptions.
            dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<SecretConfiguration>>().Value);
            return dependencies;
        }
    }
}
