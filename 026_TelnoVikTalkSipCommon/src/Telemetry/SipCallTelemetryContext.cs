/*
 * Holds a call's type label, "Incoming" or "Outgoing", chosen from the constructor flag.
 */
namespace TelnoVik.Talk.Sip.Common.Telemetry;

public class SipCallTelemetryContext : ISipCallTelemetryContext
{
    public SipCallTelemetryContext(bool isIncomingCall)
    {
        SipCallType = isIncomingCall ? "Incoming" : "Outgoing";
    }

    public string SipCallType { get; }
}
