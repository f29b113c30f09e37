/*
 * Classifies the current environment from process environment variables rather than from a host,
 * so it needs no host to exist. Names are compared case-insensitively. With neither variable set,
 * the environment-name checks all return false.
 */
using System;

using Microsoft.Extensions.Hosting;

namespace TelnoVik.Talk.Common.Configuration;

public static class EnvironmentSettings
{
    public static bool IsOnPrem()
    {
        var env = GetEnvironment();
        // Example: ASPNETCORE_ENVIRONMENT = "onprem.development" with DOTNET_ENVIRONMENT unset
        // makes IsOnPrem and IsDevelopment true.
        return string.Equals(env, CustomEnvironments.OnPremProduction, StringComparison.OrdinalIgnoreCase) ||
               string.Equals(env, CustomEnvironments.OnPremDevelopment, StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsDevelopment()
    {
        var env = GetEnvironment();
        return string.Equals(env, Environments.Development, StringComparison.OrdinalIgnoreCase) ||
               string.Equals(env, CustomEnvironments.CloudDevelopment, StringComparison.OrdinalIgnoreCase) ||
               string.Equals(env, CustomEnvironments.OnPremDevelopment, StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsProduction()
    {
        var env = GetEnvironment();
        return string.Equals(env, Environments.Production, StringComparison.OrdinalIgnoreCase) ||
               string.Equals(env, CustomEnvironments.CloudProduction, StringComparison.OrdinalIgnoreCase) ||
               string.Equals(env, CustomEnvironments.OnPremProduction, StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsTesting()
    {
        // Only the plain Testing name is recognised; there is no flavoured variant.
        return string.Equals(GetEnvironment(), "Testing", StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsFunctionalTestsRunner()
    {
        // Only presence matters, so any value, even "false", counts.
        return Environment.GetEnvironmentVariable("FunctionalTestRunner") != null;
    }

    public static bool IsPlaywrightTestsRunner()
    {
        return Environment.GetEnvironmentVariable("PlaywrightTestRunner") != null;
    }

    private static string? GetEnvironment()
    {
        var aspNetCoreEnvironment = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
        var dotnetEnvironment = Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT");
        // DOTNET_ENVIRONMENT wins when both are set.
        return dotnetEnvironment ?? aspNetCoreEnvironment;
    }
}
