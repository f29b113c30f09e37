// Stand-in for Backyard.Telemetry.AspNetCore (not served by any registry): the module and the UseTelemetry()
// pipeline step that time every HTTP request and send it through ITelemetryClient.
using Backyard.Modules;
using Backyard.Telemetry.Graphite;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics;

namespace Backyard.Telemetry.AspNetCore;

[DependsOn(typeof(GraphiteTelemetryModule))]
public class AspNetCoreTelemetryModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<RequestTelemetryMiddleware>();
    }
}

public static class ApplicationBuilderExtensions
{
    public static IApplicationBuilder UseTelemetry(this IApplicationBuilder app)
    {
        return app.UseMiddleware<RequestTelemetryMiddleware>();
    }
}

internal sealed class RequestTelemetryMiddleware(ITelemetryClient telemetryClient) : IMiddleware
{
    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            await next(context);
        }
        finally
        {
            telemetryClient.SendTiming("AspNetCore", "Requests", stopwatch.Elapsed.TotalMilliseconds,
                [
                    new MetricTag("status", context.Response.StatusCode.ToString(), true),
                    new MetricTag("method", context.Request.Method)
                ]);
        }
    }
}
