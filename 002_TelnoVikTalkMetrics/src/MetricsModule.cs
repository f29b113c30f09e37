using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.GarroRia;


namespace TelnoVik.Talk.Metrics;

/// <summary>
/// The Garroria module must be configured first because the on-prem opt-out
/// registration below relies on it.
/// </summary>
[DependsOn(typeof(GarroRiaModule))]
public class MetricsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IMetricsClientFactory, MetricsClientFactory>();

        // Functional test runs always get the no-op sender, so no client or topic is created and
        // nothing reaches the metrics service.
        if (EnvironmentSettings.IsFunctionalTestsRunner())
        {
            dependencies.AddSingleton<IMetricsService, NoopMetricsService>();
            return;
        }

        // Outside tests, the real or no-op service is picked through the on-prem opt-out helper
        // when the singleton is first resolved.
        dependencies.AddSingleton(sp => sp.RegisterOptOnPremSingleton<IMetricsService, MetricsService, NoopMetricsService>());
    }
}
