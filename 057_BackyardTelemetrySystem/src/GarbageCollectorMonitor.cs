/*
 * Listens for garbage collection notifications and sends each collection's duration as a timing
 * metric. The duration is sent in milliseconds and tagged with the collection type, the reason and
 * the generation. Start subscribes this observer to the injected GarbageCollectionMonitor, and
 * Stop disposes that subscription.
 */
using System;
using System.Collections.Generic;
using Vostok.Metrics.System.Gc;

namespace Backyard.Telemetry.System;

[Obsolete("Использовать OpenTelemetry, пример в проекте Backyard.OpenTelemetry.AspNetCore.Sample, будет убрано в v4")]
public class GarbageCollectorMonitor : IObserver<GarbageCollectionInfo>, ISystemMonitor
{
    private readonly ITelemetryClient _telemetryClient;
    private readonly GarbageCollectionMonitor _monitor;
    /// <summary>
    /// Null until Start runs, so Stop before Start does nothing.
    /// </summary>
    private IDisposable _unsubscriber;

    public GarbageCollectorMonitor(ITelemetryClient telemetryClient, GarbageCollectionMonitor garbageCollectionMonitor)
    {
        _telemetryClient = telemetryClient;
        _monitor = garbageCollectionMonitor;
    }

    /// <summary>
    /// Completion and error notifications are ignored, so only OnNext produces metrics.
    /// </summary>
    public void OnCompleted()
    {
    }

    public void OnError(Exception error)
    {
    }

    public void OnNext(GarbageCollectionInfo value)
    {
        // A generation-2 collection, for example, gets the tag value "Generation-2".
        var tags = new List<MetricTag>
        {
            new("garbageType", value.Type.ToString(), true),
            new("reason", value.Reason.ToString(), true),
            new("generation", $"Generation-{value.Generation}", true),
        };

        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.Collect", value.Duration.TotalMilliseconds, tags);
    }

    public void Start()
    {
        _unsubscriber = _monitor.Subscribe(this);
    }

    public void Stop()
    {
        _unsubscriber?.Dispose();
    }
}
