/*
 * Entry point that builds and runs the generic host for the gateway, with configuration from the
 * command line and environment variables, Serilog logging, settings and telemetry services, and
 * the Backyard module that registers the gateway's own services.
 */
using Backyard.Hosting.Microsoft;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using Serilog;
using Serilog.Enrichers.Span;

using TelnoVik.Talk.Client.Extensions;
using TelnoVik.Talk.Common.Host.Extensions;
using TelnoVik.Talk.Common.WebRtc.Extensions;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.SipGateway.Extensions;
using TelnoVik.Talk.SipGateway.Utility;
using TelnoVik.Talk.TelemetryMetrics.Extensions;

namespace TelnoVik.Talk.SipGateway;

internal class Program
{
    public static IHostBuilder CreateHostBuilder(string[] args) =>
        Host.CreateDefaultBuilder(args)
            .ConfigureAppConfiguration((x, configuration) =>
            {
                // Command line and environment sources are added after the default ones, so their
                // values override earlier sources for the same key.
                configuration
                    .SetBasePath(Path.Combine(AppContext.BaseDirectory))
                    .AddCommandLine(args)
                    .AddEnvironmentVariables();
            })
            .UseSerilog((context, configuration) =>
                {
                    // The two false arguments are preserveStaticLogger and writeToProviders, so
                    // the static Log.Logger is replaced by this logger and events are not also
                    // sent to other registered logging providers.
                    configuration.ReadFrom.Configuration(context.Configuration, readerOptions: null)
                                 .Enrich.WithSpan();
                },
                false, false)
            .ConfigureServices((ctx, services) =>
            {
                services
                    .AddGraphiteTelemetrySettings(ctx.Configuration, ctx.HostingEnvironment)
                    .AddTalkClientSettings(ctx.Configuration)
                    .AddSipGatewaySettings(ctx.Configuration)
                    .UseStunEndPointResolver(ctx.Configuration)
                    .UseInterfaceConfigurationForSip(ctx.Configuration);
                services.AddTelemetrySettings(ctx.Configuration);

                // Metrics get no extra setup here, while tracing adds SIP instrumentation built
                // from configuration.
                services.AddOpenTelemetry()
                        .WithMetrics(_ =>
                         {
                         })
                        .WithTracing(opts => { opts.AddSipInstrumentation(ctx.Configuration, services); });
            })
            .UseBackyard<SipGatewayModule>()
            .ValidateOnBuild(false)
            .UseConsoleLifetime();

    private static void Main(string[] args)
    {
        // Clears ASPNETCORE_URLS for this process before the host is built, so any value inherited
        // from the environment is not read.
        Environment.SetEnvironmentVariable("ASPNETCORE_URLS", "");
        ThreadPoolUtility.Setup(multiplier: 4);
        // Blocks until the console lifetime ends the host, for example on Ctrl+C or a termination
        // signal.
        CreateHostBuilder(args).Build().Run();
    }
}
