/*
 * Registers configuration sources in precedence order, with later sources overriding earlier ones.
 * The order is base JSON, then the on-prem or cloud JSON, an optional specific file,
 * development-only secrets and files, command-line arguments and finally environment variables.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace TelnoVik.Talk.Common.Configuration;

public static class ConfigurationBuilderExtensions
{
    public static IConfigurationBuilder AddTalkConfiguration<T>(this IConfigurationBuilder configuration, IHostEnvironment hostEnvironment, string[]? args = null)
        where T : class
    {
        // The flavour comes from process environment variables through EnvironmentSettings, not
        // from hostEnvironment. The first two files are required, and every JSON file reloads on
        // change.
        configuration
            .SetBasePath(Path.Combine(AppContext.BaseDirectory))
            .AddJsonFile("appsettings.json", false, true)
            .AddJsonFile(EnvironmentSettings.IsOnPrem() ? "appsettings.OnPrem.json" : "appsettings.Cloud.json", false, true)
            .AddJsonFile("appsettings.Specific.json", true, true);

        if (hostEnvironment.IsDevelopmentCustom())
        {
            // User secrets are looked up by the assembly of T.
            configuration.AddUserSecrets<T>(true, true)
                         .AddJsonFile("appsettings.Development.json", true, true)
                         .AddJsonFile(EnvironmentSettings.IsOnPrem() ? "appsettings.OnPrem.Development.json" : "appsettings.Cloud.Development.json", true, true)
                         .AddJsonFile("appsettings.Specific.Development.json", true, true);
        }

        if (args != null)
        {
            configuration.AddCommandLine(args);
        }

        configuration.AddEnvironmentVariables();

        return configuration;
    }
}
