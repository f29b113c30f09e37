/*
 * Makes a metrics pipeline collect the instruments published under the meter named "MassTransit"
 * by subscribing to that one meter.
 */
using OpenTelemetry.Metrics;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class BackyardMetricsExtensions
    {
        public static MeterProviderBuilder AddMassTransitInstrumentation(this MeterProviderBuilder meterProviderBuilder)
        {
            return meterProviderBuilder.AddMeter("MassTransit");
        }
    }
}
