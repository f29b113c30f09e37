/*
 * Keeps a process-wide static map from a hosted service to the services that must stop before it.
 * Register adds entries and GetDependencies reads them back for
 * StopDependsBackgroundService.StopAsync.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;

using Microsoft.Extensions.Hosting;

namespace TelnoVik.Talk.Common.Host.BackgroundService;

public static class HostedServiceStopDependenciesMap
{
    public static void Register(IHostedService service, params IHostedService[] dependencies)
    {
        // A repeat registration appends to the existing list rather than replacing it, so
        // duplicates stay in order.
        Dependencies.AddOrUpdate(service, _ => dependencies.ToImmutableArray(), (_, oldValue) => oldValue.AddRange(dependencies));
    }

    public static IEnumerable<IHostedService> GetDependencies(IHostedService service)
    {
        return Dependencies.TryGetValue(service, out var dependencies) ? dependencies : Array.Empty<IHostedService>();
    }

    internal static void Clear()
    {
        Dependencies.Clear();
    }

    private static readonly ConcurrentDictionary<IHostedService, ImmutableArray<IHostedService>> Dependencies = new();
}
