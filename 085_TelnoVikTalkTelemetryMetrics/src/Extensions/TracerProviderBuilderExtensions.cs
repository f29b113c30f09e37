/*
 * When Telemetry:ServiceName is set, registers a TelemetryInstrumentation singleton whose
 * ActivitySource has that name and subscribes the tracer to that source. With no name, nothing is
 * registered.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using OpenTelemetry.Trace;

namespace TelnoVik.Talk.TelemetryMetrics.Extensions;

public static class TracerProviderBuilderExtensions
{
    public static TracerProviderBuilder AddTelemetryInstrumentation(this TracerProviderBuilder builder, IConfiguration configuration, IServiceCollection services)
    {
        var serviceName = configuration["Telemetry:ServiceName"];
        if (string.IsNullOrEmpty(serviceName))
            return builder;
        services.AddSingleton(new TelemetryInstrumentation(serviceName));
        builder.AddSource(serviceName);
        return builder;
    }
}
