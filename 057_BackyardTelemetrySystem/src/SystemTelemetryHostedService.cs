/*
 * Starts each registered monitor when the host starts and stops each one when the host stops. Both
 * methods work synchronously and return completed tasks without using the cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace Backyard.Telemetry.System;

internal class SystemTelemetryHostedService : IHostedService
{
    /// <summary>
    /// Dependency injection fills this with every ISystemMonitor registration, which here is the GC
    /// and process monitors.
    /// </summary>
    private readonly IEnumerable<ISystemMonitor> _monitors;

    public SystemTelemetryHostedService(IEnumerable<ISystemMonitor> monitors)
    {
        _monitors = monitors;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        foreach (var monitor in _monitors)
        {
            monitor.Start();
        }
        
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        foreach (var monitor in _monitors)
        {
            monitor.Stop();
        }
        
        return Task.CompletedTask;
    }
}
