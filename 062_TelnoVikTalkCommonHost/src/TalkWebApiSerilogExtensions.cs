/*
 * Adds Serilog request logging that writes one event per request, carrying method, scheme, host,
 * path, status, elapsed time, client IP and user agent. Extra properties go on the diagnostic
 * context, including the X-Client-Id header and the pairs returned by ExtractHeaderLogProperties.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

using Serilog;
using Serilog.AspNetCore;
using Serilog.Events;

using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Common.Host;

public static class TalkWebApiSerilogExtensions
{
    public static IApplicationBuilder UseTalkWebApiSerilogRequestLogging(this IApplicationBuilder builder)
    {
        return builder.UseSerilogRequestLogging(options =>
        {
            options.MessageTemplate = "Входящий HTTP запрос {RequestMethod} {RequestScheme} {RequestHost} {RequestPath} => {StatusCode} обработан за {Elapsed} мс, пришёл с {ClientIp} {UserAgent}";
            // The level is fixed, so failed requests and 5xx responses are also logged as
            // Information rather than as errors.
            options.GetLevel = (_, _, _) => LogEventLevel.Information;
            options.EnrichDiagnosticContext = (diagnosticContext, httpContext) =>
            {
                diagnosticContext.Set("RequestHost", httpContext.Request.Host.Value);
                diagnosticContext.Set("RequestScheme", httpContext.Request.Scheme);
                // RemoteIp is the raw connection address and does not appear in the message
                // template. ClientIp comes from GetClientIp and does.
                diagnosticContext.Set("RemoteIp", httpContext.Request.HttpContext.Connection.RemoteIpAddress);
                diagnosticContext.Set("ClientIp", httpContext.GetClientIp());
                diagnosticContext.Set("UserAgent", httpContext.Request.Headers.UserAgent);
                diagnosticContext.Set("ClientId", httpContext.GetHeader("X-Client-Id"));

                // These header pairs are set last, so a key matching one of the properties set
                // above replaces its value.
                foreach (var (headerKey, headerValue) in httpContext.ExtractHeaderLogProperties())
                {
                    diagnosticContext.Set(headerKey, headerValue);
                }
            };
        });
    }
}
