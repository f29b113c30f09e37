/*
 * Hooks the shared configuration sources into host building, passing the host's environment and
 * the arguments; T chooses the assembly whose user secrets load.
 */
using Microsoft.Extensions.Hosting;

namespace TelnoVik.Talk.Common.Configuration;

public static class HostBuilderExtensions
{
    public static IHostBuilder ConfigureAppConfigurationCustom<T>(this IHostBuilder builder, string[]? args = null)
        where T : class
    {
        builder.ConfigureAppConfiguration((context, configuration) =>
            {
                var environment = context.HostingEnvironment;
                configuration.AddTalkConfiguration<T>(environment, args);
            });
        return builder;
    }
}
