/*
 * Samples the current process on a timer and sends each figure as a timing metric under the System
 * prefix. Start creates a timer that fires at once and then once every
 * ProcessMetricsCollectionPeriod. Each tick takes one snapshot from the collector and sends GC,
 * system, thread-pool and memory values from it. Stop halts and disposes the timer and clears the
 * field, so Start can create a new one later. The period comes from the options value captured in
 * the constructor.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Options;
using Vostok.Metrics.System.Process;

namespace Backyard.Telemetry.System;

[Obsolete("Использовать OpenTelemetry, пример в проекте Backyard.OpenTelemetry.AspNetCore.Sample, будет убрано в v4")]
public class ProcessMonitor : ISystemMonitor
{
    private readonly ITelemetryClient _telemetryClient;
    private readonly CurrentProcessMetricsCollector _collector;
    private readonly SystemTelemetryModuleConfiguration _configuration;
    /// <summary>
    /// Null whenever the monitor is stopped; Start uses this to decide whether a timer already
    /// exists.
    /// </summary>
    private Timer _timer;

    public ProcessMonitor(ITelemetryClient client, CurrentProcessMetricsCollector processMetricsCollector, IOptions<SystemTelemetryModuleConfiguration> configuration)
    {
        _telemetryClient = client;
        _collector = processMetricsCollector;
        _configuration = configuration.Value;
    }

    public void Start()
    {
        // Calling Start again while the timer exists is a no-op, so no second timer is created.
        if (_timer != null)
            return;
        // A due time of zero sends the first sample immediately. With the default period the
        // samples go out at 0, 30, 60 seconds, and so on.
        _timer = new Timer(SendMetrics, null, TimeSpan.Zero, _configuration.ProcessMetricsCollectionPeriod);
    }

    public void Stop()
    {
        // Passing -1, which is Timeout.Infinite, disables further callbacks before the timer is
        // disposed.
        _timer?.Change(-1, -1);
        _timer?.Dispose();
        // Clearing the field lets a later Start pass its null check and create a new timer.
        _timer = null;
    }

    /// <summary>
    /// This is the timer callback, and the state argument is unused. One Collect call feeds all
    /// four senders, so the values in a tick come from the same snapshot.
    /// </summary>
    private void SendMetrics(object state)
    {
        var metrics = _collector.Collect();
        SendGcStats(metrics);
        SendSystemStats(metrics);
        SendThreadsStats(metrics);
        SendMemoryStats(metrics);
    }

    private void SendGcStats(CurrentProcessMetrics metrics)
    {
        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.LargeObjectHeapSize", metrics.GcLOHSize);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.HeapSize", metrics.GcHeapSize);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.Gen0Size", metrics.GcGen0Size);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.Gen1Size", metrics.GcGen1Size);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.Gen2Size", metrics.GcGen2Size);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "GC.AllocatedBytes", metrics.GcAllocatedBytes);
    }

    private void SendSystemStats(CurrentProcessMetrics metrics)
    {
        _telemetryClient.SendTiming(Constants.MetricPrefix, "HandlesCount", (long)metrics.HandlesCount);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "ActiveTimers", metrics.ActiveTimersCount);
        // Uptime is sent in seconds, while garbage collection durations from the other monitor are
        // in milliseconds.
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Uptime", metrics.UptimeSeconds);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Exceptions", (long)metrics.ExceptionsCount);
    }
    
    private void SendThreadsStats(CurrentProcessMetrics metrics)
    {
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Threads.Pool.PoolSize", (long)metrics.ThreadPoolTotalCount);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Threads.Pool.Queue", metrics.ThreadPoolQueueLength);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Threads.Pool.BusyIo", (long)metrics.ThreadPoolBusyIo);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Threads.Pool.BusyWorkers", (long)metrics.ThreadPoolBusyWorkers);
    }
    
    private void SendMemoryStats(CurrentProcessMetrics metrics)
    {
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Memory.AllocatedPrivateMemory", metrics.MemoryPrivate);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Memory.MemoryLimit", metrics.MemoryLimit);
        _telemetryClient.SendTiming(Constants.MetricPrefix, "Memory.AllocatedPhysicalMemory", metrics.MemoryResident);
    }
}
