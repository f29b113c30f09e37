/*
 * Base background service that, when stopped, first stops each dependency registered for it in
 * HostedServiceStopDependenciesMap, in registration order, and then stops itself. A one-slot
 * semaphore serialises concurrent StopAsync calls, and the Stopped flag makes later calls return
 * early.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Hosting;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.Common.Host.BackgroundService;

[SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
public abstract class StopDependsBackgroundService : Microsoft.Extensions.Hosting.BackgroundService
{
    public override async Task StopAsync(CancellationToken cancellationToken)
    {
        await semaphoreSlim.WaitAsync(cancellationToken);

        if (Stopped)
        {
            semaphoreSlim.Release();
            return;
        }

        foreach (var dependency in HostedServiceStopDependenciesMap.GetDependencies(this))
        {
            await dependency.StopAsync(cancellationToken);
        }

        await base.StopAsync(cancellationToken);
        // While IsFunctionalTestsRunner() is true the flag stays false, so each later stop runs
        // the whole sequence again.
        Stopped = !EnvironmentSettings.IsFunctionalTestsRunner();

        semaphoreSlim.Release();
    }

    private readonly SemaphoreSlim semaphoreSlim = new(initialCount: 1, maxCount: 1);
    private bool Stopped { get; set; }
}
