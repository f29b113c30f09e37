/*
 * Guards controller actions so a request runs only when its X-API-Key header equals the configured
 * internal key. The configuration is resolved per request from the request services. If it is not
 * registered, the header is absent or the values differ, a 403 result is set and next is never
 * invoked, so the action does not run.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

using TelnoVik.Talk.SipGateway.Api.Configuration;

namespace TelnoVik.Talk.SipGateway.Api.Authorization;

public class OnlyTalkInternalClient : ActionFilterAttribute
{
    private const string ApiKeyHeader = "X-API-Key";

    public override Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        if (context.HttpContext.RequestServices.GetService(typeof(ISipGatewayApiConfiguration)) is not ISipGatewayApiConfiguration gatewayApiConfiguration)
            return CompletedTaskWithForbidden(context);

        if (!context.HttpContext.Request.Headers.TryGetValue(ApiKeyHeader, out var authSecret))
            return CompletedTaskWithForbidden(context);

        // Ordinal, case-sensitive match; if the header carries several values, the cast joins them
        // with commas, so they fail to match.
        if (gatewayApiConfiguration.TalkInternalApiKey.Equals((string?)authSecret))
            return base.OnActionExecutionAsync(context, next);

        return CompletedTaskWithForbidden(context);
    }

    private static Task CompletedTaskWithForbidden(ActionExecutingContext context)
    {
        context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
        return Task.CompletedTask;
    }
}
