/*
 * When the Telemetry:ServiceName setting is present, registers a SipServerInstrumentation
 * singleton under that name and subscribes the tracer to the source of the same name.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using OpenTelemetry.Trace;

using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.Sip.Common.Extensions
{
    public static class TracerProviderBuilderExtensions
    {
        public static TracerProviderBuilder AddSipInstrumentation(this TracerProviderBuilder builder, IConfiguration configuration, IServiceCollection services)
        {
            var sourceName = configuration["Telemetry:ServiceName"];
            // A missing or empty name registers nothing and returns the builder unchanged.
            if (string.IsNullOrEmpty(sourceName))
                return builder;
            services.AddSingleton(new SipServerInstrumentation(sourceName));
            builder.AddSource(sourceName);
            return builder;
        }
    }
}
