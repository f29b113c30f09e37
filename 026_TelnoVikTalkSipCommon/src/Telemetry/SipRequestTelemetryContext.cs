/*
 * Keeps only a SIP request's method as a string, so telemetry can tag metrics without holding the
 * request.
 */
using SIPSorcery.SIP;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

internal class SipRequestTelemetryContext : ISipRequestTelemetryContext
{
    public string Method { get; }

    public SipRequestTelemetryContext(SIPRequest sipRequest)
    {
        Method = sipRequest.Method.ToString();
    }
}
