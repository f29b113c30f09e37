/*
 * Attaches Sentry to a web host with a fixed set of options.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

using Sentry.AspNetCore;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class WebHostBuilderExtensions
    {
        public static IWebHostBuilder UseConfiguredSentry(this IWebHostBuilder builder)
        {
            return builder.UseSentry(
                (context, options) =>
                    {
                        // Default personal data is attached, and request bodies of any size are
                        // included.
                        options.SendDefaultPii = true;
                        // Warnings and above become breadcrumbs, and only errors and above are
                        // sent as events.
                        options.MinimumBreadcrumbLevel = LogLevel.Warning;
                        options.MinimumEventLevel = LogLevel.Error;
                        options.MaxRequestBodySize = Sentry.Extensibility.RequestSize.Always;
                        options.IncludeActivityData = true;
                        // Both the sampler and the rate give zero, so no performance traces are
                        // recorded.
                        options.TracesSampler = _ => 0.0;
                        options.TracesSampleRate = 0.0;
                        // The application name is reported as Sentry's environment, not the
                        // hosting environment name.
                        options.Environment = context.HostingEnvironment.ApplicationName;
                    });
        }
    }
}
