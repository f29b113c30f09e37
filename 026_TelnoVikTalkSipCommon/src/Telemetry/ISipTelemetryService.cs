/*
 * Reports request telemetry (accepted, error, handled with elapsed time), blocked requests, and
 * outgoing call results by status code.
 */
using System;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

public interface ISipTelemetryService
{
    void SendAccepted(ISipRequestTelemetryContext context);
    void SendError(ISipRequestTelemetryContext context);
    void SendHandled(ISipRequestTelemetryContext context, TimeSpan elapsed);
    void SendBlocked();
    void SendSuccessOutgoingCall(int statusCode);
    void SendFailOutgoingCall(int statusCode);
}
