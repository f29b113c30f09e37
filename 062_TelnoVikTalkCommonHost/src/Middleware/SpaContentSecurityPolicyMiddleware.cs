/*
 * Registers middleware that attaches the precomputed content security policy headers to HTML
 * responses. It hooks Response.OnStarting instead of setting headers before calling the next
 * component. That way the headers are added just before the response is sent, and only if the
 * final content type contains text/html.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace TelnoVik.Talk.Common.Host.Middleware
{
    public static class ContentSecurityPolicyExtensions
    {
        public static IApplicationBuilder UseSpaContentSecurityPolicy(this IApplicationBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));

            // The framework creates the middleware and resolves the headers argument from the
            // service container.
            return builder.UseMiddleware<SpaContentSecurityPolicyMiddleware>();
        }
    }

    public class SpaContentSecurityPolicyMiddleware
    {
        private readonly RequestDelegate next;
        private readonly SpaContentSecurityPolicyHeaders headers;

        public SpaContentSecurityPolicyMiddleware(RequestDelegate next, SpaContentSecurityPolicyHeaders headers)
        {
            this.next = next;
            this.headers = headers;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            // Apply After DeveloperExceptionPageMiddleware has its chance to change headers 
            context.Response.OnStarting(() => ApplyContentSecurityPolicy(context));

            await next(context);
        }

        private Task ApplyContentSecurityPolicy(HttpContext context)
        {
            // This is checked at send time, because the content type is normally set by later
            // middleware or by the endpoint.
            if (!SpaContentSecurityPolicyHeaders.ShouldApplyTo(context.Response.ContentType))
                return Task.CompletedTask;

            if (!string.IsNullOrEmpty(headers.ContentSecurityPolicy))
                context.Response.Headers.TryAdd("Content-Security-Policy", headers.ContentSecurityPolicy);

            if (!string.IsNullOrEmpty(headers.ContentSecurityPolicyReportOnly))
                context.Response.Headers.TryAdd("Content-Security-Policy-Report-Only", headers.ContentSecurityPolicyReportOnly);

            return Task.CompletedTask;
        }
    }
}
