/*
 * Builds telemetry helpers. TrackDuration checks its arguments and returns a DurationTracker whose
 * disposal reports elapsed time. The two context methods turn a request's method, or a call's
 * type, into a one-tag array for the metrics service.
 */
using System;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

public static class SipTelemetryContextExtensions
{
    public static IDisposable TrackDuration(this ISipTelemetryService telemetryEventService, ISipRequestTelemetryContext context)
    {
        ArgumentNullException.ThrowIfNull(telemetryEventService);

        ArgumentNullException.ThrowIfNull(context);

        return new DurationTracker(telemetryEventService, context);
    }

    public static TelemetryTag[] GetSipRequestMetricContext(this ISipRequestTelemetryContext context)
    {
        // nameof yields the tag name "Method", which differs from the "SipMethod" tag the
        // histogram uses.
        return [new TelemetryTag(nameof(context.Method), context.Method)];
    }

    public static TelemetryTag[] GetSipCallMetricContext(this ISipCallTelemetryContext context)
    {
        return [new TelemetryTag("CallType", context.SipCallType)];
    }
}
