/*
 * Lets callers set SystemTelemetryModuleConfiguration through the options system; ProcessMonitor
 * reads the configured value when it is constructed.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Backyard.Telemetry.System;

public static class ConfigurationExtensions
{
    public static IServiceCollection ConfigureSystemTelemetry(this IServiceCollection services, Action<SystemTelemetryModuleConfiguration> configureAction)
    {
        return services.Configure(configureAction);
    }
}
