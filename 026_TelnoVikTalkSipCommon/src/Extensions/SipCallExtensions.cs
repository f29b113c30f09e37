/*
 * Adds telemetry that measures how long a SIP call takes to connect.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.Sip.Common.Extensions
{
    public static class SipCallExtensions
    {
        public static void AddInitDurationTelemetrySending(this ISipCall sipCall, ISipCallsTelemetryService telemetryService, ISipCallTelemetryContext context)
        {
            // The timestamp is taken when the handler is attached, so the reported duration runs
            // from this call until OnConnected fires. The handler is never detached, so it reports
            // again each time the event is raised.
            var before = Stopwatch.GetTimestamp();
            sipCall.OnConnected += _ =>
                {
                    var elapsed = Stopwatch.GetElapsedTime(before);
                    telemetryService.SendInitDuration(context, elapsed);
                    return Task.CompletedTask;
                };
        }
    }
}
