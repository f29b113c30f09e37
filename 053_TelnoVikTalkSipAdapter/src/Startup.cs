/*
 * Configures the SipAdapter web host's services. It registers Prometheus and telemetry settings,
 * then OpenTelemetry with runtime metrics and SIP tracing, and finally the shared base
 * registrations.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenTelemetry.Instrumentation.Runtime;
using OpenTelemetry.Metrics;
using OpenTelemetry.Trace;
using TelnoVik.Talk.Common.Host;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.TelemetryMetrics.Extensions;

namespace TelnoVik.Talk.SipAdapter;

internal class Startup : TalkWebStartupBase
{
    public Startup(IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        : base("Talk.SipAdapter", configuration, hostingEnvironment)
    {
    }

    public override void ConfigureServices(IServiceCollection services)
    {
        services.AddPrometheusSettings(Configuration);
        services.AddTelemetrySettings(Configuration);

        // The metrics lambda can be static because it captures nothing. The tracing lambda
        // captures Configuration and services, so it cannot be static.
        services.AddOpenTelemetry()
                .WithMetrics(static (conf) => conf.AddRuntimeInstrumentation()
                )
                .WithTracing(opts => opts.AddSipInstrumentation(Configuration, services));

        base.ConfigureServices(services);
    }
}
