/*
 * Exposes the SIP method name used to tag request telemetry.
 */
namespace TelnoVik.Talk.Sip.Common.Telemetry;

public interface ISipRequestTelemetryContext
{
    string Method { get; }
}
