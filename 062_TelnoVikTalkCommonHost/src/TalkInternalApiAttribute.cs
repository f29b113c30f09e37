/*
 * An action filter that lets a request reach its action only when the X-API-Key header equals the
 * key in TalkInternalApiConfiguration, taken from the request services. Otherwise it sets a
 * TalkError result and returns without calling next, so the action never runs. It returns 500 when
 * the configuration is not registered, and 403 when the header is missing or the key differs.
 */
using System.Net;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Primitives;

using TelnoVik.Talk.Common.Host.Configuration;

namespace TelnoVik.Talk.Common.Host;

public class TalkInternalApiAttribute : ActionFilterAttribute
{
    public override Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        var talkWebApiConfiguration = context.HttpContext.RequestServices.GetService(typeof(TalkInternalApiConfiguration)) as TalkInternalApiConfiguration;
        if (talkWebApiConfiguration is null)
        {
            return CompletedTaskWith(context, HttpStatusCode.InternalServerError, "NoServerConfig", "Нет настроек внутреннего API.");
        }

        if (!context.HttpContext.Request.Headers.TryGetValue("X-API-Key", out StringValues talkInternalApiKeyHeader))
        {
            return CompletedTaskWith(context, HttpStatusCode.Forbidden, "NoApiKeyInRequest", "В запросе нет заголовка с ключом внутреннего API.");
        }

        // StringValues is compared with the key as a whole, so a header sent with several values
        // does not match a single configured key.
        if (talkInternalApiKeyHeader != talkWebApiConfiguration.TalkInternalApiKey)
        {
            return CompletedTaskWith(context, HttpStatusCode.Forbidden, "BadApiKey", "В заголовке запроса неверный ключ внутреннего API.");
        }

        return base.OnActionExecutionAsync(context, next);
    }

    private static Task CompletedTaskWith(ActionExecutingContext context, HttpStatusCode statusCode, string errorCode, string message)
    {
        // The category is always InternalApiAccess, and errorCode tells the three failures apart.
        context.Result = new ObjectResult(new TalkError("InternalApiAccess", message)
        {
            ErrorCode = errorCode,
        })
        {
            StatusCode = (int?)statusCode
        };
        return Task.CompletedTask;
    }
}
