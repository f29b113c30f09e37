/*
 * Wires system telemetry into the container. It registers both monitors as singletons, along with
 * the collector and GC monitor they depend on, and the hosted service that starts them.
 */
using System;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Vostok.Metrics.System.Gc;
using Vostok.Metrics.System.Process;

namespace Backyard.Telemetry.System;

[Obsolete("Использовать OpenTelemetry, пример в проекте Backyard.OpenTelemetry.AspNetCore.Sample, будет убрано в v4")]
public class SystemTelemetryModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // Registering both monitors under ISystemMonitor lets the hosted service receive them
        // together as an IEnumerable.
        dependencies
            .AddSingleton<ISystemMonitor, GarbageCollectorMonitor>()
            .AddSingleton<ISystemMonitor, ProcessMonitor>()
            .AddSingleton<CurrentProcessMetricsCollector>()
            .AddSingleton<GarbageCollectionMonitor>()
            .AddHostedService<SystemTelemetryHostedService>();
    }
}
