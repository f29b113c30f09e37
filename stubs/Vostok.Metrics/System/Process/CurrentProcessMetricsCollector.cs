// Stand-in for Vostok.Metrics.System.Process (not served by any registry): collects this process's figures
// (GC heap, threads and thread pool, handles, timers, exceptions, memory) each time Collect is called.
using System.Runtime.ExceptionServices;
using DiagnosticsProcess = System.Diagnostics.Process;

namespace Vostok.Metrics.System.Process;

public class CurrentProcessMetrics
{
    public long GcHeapSize { get; set; }
    public long GcGen0Size { get; set; }
    public long GcGen1Size { get; set; }
    public long GcGen2Size { get; set; }
    public long GcLOHSize { get; set; }
    /// <summary>Bytes allocated since the previous collection of figures.</summary>
    public long GcAllocatedBytes { get; set; }

    public int HandlesCount { get; set; }
    public long ActiveTimersCount { get; set; }
    public double UptimeSeconds { get; set; }
    /// <summary>Exceptions thrown since the previous collection of figures.</summary>
    public int ExceptionsCount { get; set; }

    public int ThreadPoolTotalCount { get; set; }
    public long ThreadPoolQueueLength { get; set; }
    public int ThreadPoolBusyIo { get; set; }
    public int ThreadPoolBusyWorkers { get; set; }

    public long MemoryPrivate { get; set; }
    public long MemoryResident { get; set; }
    public long MemoryLimit { get; set; }
}

public class CurrentProcessMetricsCollector : IDisposable
{
    private readonly object sync = new();
    private long lastAllocatedBytes = GC.GetTotalAllocatedBytes();
    private int exceptions;

    public CurrentProcessMetricsCollector()
    {
        AppDomain.CurrentDomain.FirstChanceException += OnException;
    }

    public CurrentProcessMetrics Collect()
    {
        using var process = DiagnosticsProcess.GetCurrentProcess();
        var gcInfo = GC.GetGCMemoryInfo();
        var generations = gcInfo.GenerationInfo;

        ThreadPool.GetMaxThreads(out var maxWorkers, out var maxIo);
        ThreadPool.GetAvailableThreads(out var freeWorkers, out var freeIo);

        long allocatedDelta;
        lock (sync)
        {
            var allocated = GC.GetTotalAllocatedBytes();
            allocatedDelta = allocated - lastAllocatedBytes;
            lastAllocatedBytes = allocated;
        }

        return new CurrentProcessMetrics
        {
            GcHeapSize = gcInfo.HeapSizeBytes,
            GcGen0Size = generations.Length > 0 ? generations[0].SizeAfterBytes : 0,
            GcGen1Size = generations.Length > 1 ? generations[1].SizeAfterBytes : 0,
            GcGen2Size = generations.Length > 2 ? generations[2].SizeAfterBytes : 0,
            GcLOHSize = generations.Length > 3 ? generations[3].SizeAfterBytes : 0,
            GcAllocatedBytes = allocatedDelta,
            HandlesCount = process.HandleCount,
            ActiveTimersCount = Timer.ActiveCount,
            UptimeSeconds = (DateTime.Now - process.StartTime).TotalSeconds,
            ExceptionsCount = Interlocked.Exchange(ref exceptions, 0),
            ThreadPoolTotalCount = ThreadPool.ThreadCount,
            ThreadPoolQueueLength = ThreadPool.PendingWorkItemCount,
            ThreadPoolBusyIo = maxIo - freeIo,
            ThreadPoolBusyWorkers = maxWorkers - freeWorkers,
            MemoryPrivate = process.PrivateMemorySize64,
            MemoryResident = process.WorkingSet64,
            MemoryLimit = gcInfo.TotalAvailableMemoryBytes
        };
    }

    public void Dispose() => AppDomain.CurrentDomain.FirstChanceException -= OnException;

    private void OnException(object sender, FirstChanceExceptionEventArgs e) => Interlocked.Increment(ref exceptions);
}
