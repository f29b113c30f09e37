/*
 * Measures the time between construction and Dispose with Stopwatch timestamps and passes it with
 * the request context to SendHandled, so a using block around request handling records its
 * duration.
 */
using System;
using System.Diagnostics;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

public sealed class DurationTracker : IDisposable
{
    private readonly long                    _startingTimestamp;
    private readonly ISipTelemetryService    _telemetryEventService;
    private readonly ISipRequestTelemetryContext _context;

    public DurationTracker(ISipTelemetryService telemetryEventService, ISipRequestTelemetryContext context)
    {
        _telemetryEventService = telemetryEventService;
        _context               = context;
        _startingTimestamp     = Stopwatch.GetTimestamp();
    }

    public void Dispose()
    {
        var elapsed = Stopwatch.GetElapsedTime(_startingTimestamp);
        _telemetryEventService.SendHandled(_context, elapsed);
    }
}
