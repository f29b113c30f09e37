/*
 * Records a SIP call's init duration in two sinks at once. One is a timing metric sent through the
 * metrics service under the "SipCalls" prefix, tagged by GetSipCallMetricContext as "CallType".
 * The other is a histogram created once from the meter factory, tagged "SipCallType". Both receive
 * the elapsed time truncated to whole milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

public class SipCallsTelemetryService : ISipCallsTelemetryService
{
    public SipCallsTelemetryService(ITelemetryMetricsService metricsService, ITalkMeterFactory talkMeterFactory)
    {
        _metricsService   = metricsService;
        _talkMeterFactory = talkMeterFactory;
        _initDuration = _talkMeterFactory
                       .CreateHistogram<long>("sip_calls_init_duration", "Время подключения сип-пользователя к конференции");
    }

    public void SendInitDuration(ISipCallTelemetryContext context, TimeSpan elapsed)
    {
        _metricsService.Send(TelemetryMetric.Create(SipCallsMetricsPrefix,
                                                    "InitDuration",
                                                    (long)elapsed.TotalMilliseconds,
                                                    TelemetryMetricType.Timing,
                                                    context.GetSipCallMetricContext()));
        // The cast truncates, so 1.9 ms is recorded as 1; this sink's tag name differs from the
        // "CallType" used above.
        _initDuration.Record((long)elapsed.TotalMilliseconds, new KeyValuePair<string, object?>(SipCallTypeTagName, context.SipCallType));
    }

    private readonly ITelemetryMetricsService _metricsService;
    private readonly ITalkMeterFactory        _talkMeterFactory;
    private const    string                   SipCallsMetricsPrefix = "SipCalls";
    private readonly Histogram<long>          _initDuration;
    private const    string                   SipCallTypeTagName    = "SipCallType";
}
