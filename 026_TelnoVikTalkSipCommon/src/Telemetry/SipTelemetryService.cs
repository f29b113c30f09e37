/*
 * Reports each SIP request and outgoing-call event to two sinks. One is a named metric sent
 * through the metrics service under the "SipRequests" prefix. The other is a counter or histogram
 * created from the meter factory in the constructor. Accepted, error and duration events are
 * tagged with the request method, and outgoing success and failure events with the SIP status
 * code. Blocked events carry no tag. DurationTracker calls SendHandled when disposed, and
 * DdosProtection calls SendBlocked when it rejects an address.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

public class SipTelemetryService : ISipTelemetryService
{
    public SipTelemetryService(ITelemetryMetricsService metricsService, ITalkMeterFactory talkMeterFactory)
    {
        _metricsService       = metricsService;
        _talkMeterFactory     = talkMeterFactory;
        // Each instrument is created once per service instance and then shared by every call.
        _acceptedSipRequest   = talkMeterFactory.CreateCounter<int>("Accepted", "Успешные сип запросы");
        _errorSipRequest      = talkMeterFactory.CreateCounter<int>("Error", "Сип запросы, обработанные с ошибкой");
        _blockedSipRequest    = talkMeterFactory.CreateCounter<int>("Blocked", "Сип запросы, заблокированные по защите от DDOS");
        _requestDuration      = talkMeterFactory.CreateHistogram<long>("sip_duration", "Скорость обработки сип запросов");
        _acceptedOutgoingCall = talkMeterFactory.CreateCounter<int>("Outgoing_Success", "Успешные исходящие вызовы");
        _errorOutgoingStatisCodes = talkMeterFactory.CreateCounter<int>("Outgoing_Fail", "Не успешные исходящие вызовы");
    }

    public void SendSuccessOutgoingCall(int statusCode)
    {
        // Outgoing-call metrics still use the "SipRequests" prefix, named "Outgoing.Success" and
        // "Outgoing.Fail" there.
        _metricsService.Send(TelemetryMetric.Create(SipMetricsPrefix, "Outgoing.Success", 1));
        // The status code becomes a tag value, so each distinct code yields its own counter
        // series.
        _acceptedOutgoingCall.Add(1, new KeyValuePair<string, object?>(SipStatusCode, statusCode));
    }

    public void SendFailOutgoingCall(int statusCode)
    {
        _metricsService.Send(TelemetryMetric.Create(SipMetricsPrefix, "Outgoing.Fail", 1));
        _errorOutgoingStatisCodes.Add(1, new KeyValuePair<string, object?>(SipStatusCode, statusCode));
    }

    public void SendAccepted(ISipRequestTelemetryContext context)
    {
        _metricsService.Send(TelemetryMetric.Create(SipMetricsPrefix, "Accepted", 1));
        _acceptedSipRequest.Add(1, new KeyValuePair<string, object?>(SipMethodTagName, context.Method));
    }

    public void SendError(ISipRequestTelemetryContext context)
    {
        _metricsService.Send(TelemetryMetric.Create(SipMetricsPrefix, "Error", 1));
        _errorSipRequest.Add(1, new KeyValuePair<string, object?>(SipMethodTagName, context.Method));
    }

    public void SendHandled(ISipRequestTelemetryContext context, TimeSpan elapsed)
    {
        // Elapsed time is truncated to whole milliseconds, so 12.7 ms becomes 12. The
        // metrics-service event is tagged "Method" through the extension method, while the
        // histogram below is tagged "SipMethod".
        _metricsService.Send(TelemetryMetric.Create(SipMetricsPrefix, "Handled.Duration", (long)elapsed.TotalMilliseconds, TelemetryMetricType.Timing, context.GetSipRequestMetricContext()));
        _requestDuration.Record((long)elapsed.TotalMilliseconds, new KeyValuePair<string, object?>(SipMethodTagName, context.Method));
    }

    public void SendBlocked()
    {
        _metricsService.Send(TelemetryMetric.Create(SipMetricsPrefix, "Blocked", 1));
        // Only a count is kept; which address was blocked is not recorded here.
        _blockedSipRequest.Add(1);
    }

    private readonly Counter<int> _blockedSipRequest;
    private readonly Counter<int> _errorSipRequest;
    private readonly ITalkMeterFactory  _talkMeterFactory;
    private readonly ITelemetryMetricsService _metricsService;
    private readonly Counter<int>       _acceptedSipRequest;
    private const    string    SipMetricsPrefix = "SipRequests";
    private readonly Histogram<long>    _requestDuration;
    private const    string    SipMethodTagName = "SipMethod";
    private const    string    SipStatusCode    = "SipStatusCode";
    private readonly Counter<int>       _acceptedOutgoingCall;
    private readonly Counter<int>      _errorOutgoingStatisCodes;
}
