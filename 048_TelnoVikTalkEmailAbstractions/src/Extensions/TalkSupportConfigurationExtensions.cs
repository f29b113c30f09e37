/*
 * Binds TalkSupportConfiguration.Email from the "TalkSupportEmail" configuration key. It also
 * registers the resolved options value as a singleton, so consumers can inject the class directly.
 * If the key is missing, Email ends up null despite the null-forgiving operator.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using TelnoVik.Talk.Email.Abstractions.Configuration;

namespace TelnoVik.Talk.Email.Abstractions.Extensions
{
    public static class TalkSupportConfigurationExtensions
    {
        public static IServiceCollection AddTalkSupportSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            dependencies.Configure<TalkSupportConfiguration>(opts => { opts.Email = configuration.GetValue<string>("TalkSupportEmail")!; });
            dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<TalkSupportConfiguration>>().Value);

            return dependencies;
        }
    }
}
