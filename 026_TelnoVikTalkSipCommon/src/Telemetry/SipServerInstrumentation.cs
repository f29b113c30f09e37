using System;
using System.Diagnostics;

namespace TelnoVik.Talk.Sip.Common.Telemetry
{
    /// <summary>
    /// Holds one ActivitySource for the app; disposing this object disposes the source, which stops
    /// its listeners receiving further activities.
    /// </summary>
    public class SipServerInstrumentation : IDisposable
    {
        public SipServerInstrumentation(string sourceName)
        {
            ActivitySource = new(sourceName);
        }

        public ActivitySource ActivitySource { get; }

        public void Dispose()
        {
            ActivitySource.Dispose();
        }
    }
}
