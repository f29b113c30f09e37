using System;
using System.Diagnostics;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Sip.Common.Telemetry
{
    /// <summary>
    /// Holds one ActivitySource for the app (the TelemetryInstrumentation that SipServerBase takes); disposing
    /// this object disposes the source, which stops its listeners receiving further activities.
    /// </summary>
    public class SipServerInstrumentation : TelemetryInstrumentation
    {
        public SipServerInstrumentation(string sourceName)
            : base(sourceName)
        {
        }
    }
}
