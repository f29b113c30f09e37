/*
 * Measures how long a synchronous or asynchronous delegate takes. Report runs in a finally block,
 * so the duration is recorded and logged even when the action throws, and the exception still
 * reaches the caller. Report stops the stopwatch, records elapsed milliseconds into an optional
 * histogram and, when enabled, logs at Information level.
 */
using System.Diagnostics;
using System.Diagnostics.Metrics;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.TelemetryMetrics;

public sealed class OperationTimer
{
    public OperationTimer(
        ILogger logger,
        bool shouldLog = true)
    {
        _logger = logger;
        _shouldLog = shouldLog;
    }

    public async Task<T> MeasureTime<T>(
        Func<Task<T>> action,
        string operationName,
        Histogram<long>? durationHistogram = null)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            // The await inside try makes the measurement cover the task's full completion, not
            // just the call that created it.
            return await action();
        }
        finally
        {
            Report(stopwatch, operationName, durationHistogram);
        }
    }

    public async Task MeasureTime(
        Func<Task> action,
        string operationName,
        Histogram<long>? durationHistogram = null)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            await action();
        }
        finally
        {
            Report(stopwatch, operationName, durationHistogram);
        }
    }

    public T MeasureTime<T>(
        Func<T> action,
        string operationName,
        Histogram<long>? durationHistogram = null)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            return action();
        }
        finally
        {
            Report(stopwatch, operationName, durationHistogram);
        }
    }

    private void Report(
        Stopwatch stopwatch,
        string operationName,
        Histogram<long>? durationHistogram)
    {
        stopwatch.Stop();
        // ElapsedMilliseconds is truncated to whole milliseconds, so 1.9 ms is recorded as 1.
        durationHistogram?.Record(stopwatch.ElapsedMilliseconds);

        if (_shouldLog)
            _logger.LogInformation("{OperationName} completed in {ElapsedMilliseconds}ms", operationName, stopwatch.ElapsedMilliseconds);
    }

    private readonly ILogger _logger;
    private readonly bool _shouldLog;
}
