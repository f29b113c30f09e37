// Stand-in for Backyard.Telemetry.Graphite.GraphiteTelemetryModule (not served by any registry): gives the
// application its ITelemetryClient, which sends metrics to Graphite.
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Backyard.Telemetry.Graphite;

public class GraphiteTelemetryModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddOptions();
        dependencies.TryAddSingleton<ITelemetryClient, GraphiteTelemetryClient>();
    }
}
