/*
 * Registers GraphiteTelemetryConfiguration as options bound from the Telemetry section, with
 * Environment taken from the host environment. It also registers the resolved options value as a
 * singleton, so the configuration type can be injected directly.
 */
using Backyard.Telemetry.Graphite;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.TelemetryMetrics.Extensions;

public static class GraphiteTelemetryConfigurationExtensions
{
    public static IServiceCollection AddGraphiteTelemetrySettings(this IServiceCollection services, IConfiguration configuration, IHostEnvironment hostingEnvironment)
    {
        services.AddOptions<GraphiteTelemetryConfiguration>()
                .Bind(configuration.GetSection("Telemetry"))
                .Configure(opts =>
                 {
                     // Configure runs after Bind, so any Environment value present in the
                     // Telemetry section is overwritten here.
                     opts.Environment = hostingEnvironment.ToBackyardHostingEnvironment();
                 });
        // The options value is resolved on first request and then reused for the container's
        // lifetime.
        services.AddSingleton(sp=>sp.GetRequiredService<IOptions<GraphiteTelemetryConfiguration>>().Value);
        return services;
    }
}
