/*
 * Exposes the call type string used to tag call telemetry.
 */
namespace TelnoVik.Talk.Sip.Common.Telemetry;

public interface ISipCallTelemetryContext
{
    string SipCallType { get; }
}
