/*
 * Widens the host's development and production checks to the flavoured environment names and maps
 * the result onto the telemetry library's environment enum.
 */
using Backyard.Telemetry;

using Microsoft.Extensions.Hosting;

namespace TelnoVik.Talk.Common.Configuration;

public static class HostEnvironmentExtensions
{
    public static bool IsProductionCustom(this IHostEnvironment environment)
    {
        return environment.IsProduction() || environment.IsEnvironment(CustomEnvironments.OnPremProduction) || environment.IsEnvironment(CustomEnvironments.CloudProduction);
    }

    public static bool IsDevelopmentCustom(this IHostEnvironment environment)
    {
        // Setting FunctionalTestRunner makes any environment count as development.
        return environment.IsDevelopment()
               || environment.IsEnvironment(CustomEnvironments.OnPremDevelopment)
               || environment.IsEnvironment(CustomEnvironments.CloudDevelopment)
               || EnvironmentSettings.IsFunctionalTestsRunner();
    }

    public static HostingEnvironment ToBackyardHostingEnvironment(this IHostEnvironment environment)
    {
        // Development is tested first, so a test runner under a production name maps to
        // Development. Other names go to Enum.Parse, which is case-sensitive and throws when no
        // member matches.
        if (IsDevelopmentCustom(environment))
            return HostingEnvironment.Development;
        if (IsProductionCustom(environment))
            return HostingEnvironment.Production;
        return Enum.Parse<HostingEnvironment>(environment.EnvironmentName);
    }
}
