/*
 * Reports how long a call took to initialise, tagged by call context.
 */
using System;

namespace TelnoVik.Talk.Sip.Common.Telemetry;

public interface ISipCallsTelemetryService
{
    void SendInitDuration(ISipCallTelemetryContext context, TimeSpan elapsed);
}
