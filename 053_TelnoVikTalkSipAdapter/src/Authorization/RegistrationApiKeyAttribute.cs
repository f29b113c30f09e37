/*
 * Blocks an MVC action with 403 unless the IExecutionContext resolved from the request's services
 * reports a valid API key.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Data;
using TelnoVik.Talk.SipAdapter.Context;

namespace TelnoVik.Talk.SipAdapter.Authorization;

public class RegistrationApiKeyAttribute : ActionFilterAttribute
{
    /// <summary>
    /// Throws instead of returning null, so a missing IExecutionContext registration fails the
    /// request rather than letting it through.
    /// </summary>
    private static IExecutionContext EnsureExecutionContext(ActionExecutingContext context)
    {
        var executionContext = context.HttpContext.RequestServices.GetService(typeof(IExecutionContext)) as IExecutionContext;
        if (executionContext != null)
            return executionContext;

        throw new InvalidConstraintException("IExecutionContext не зарегистрирован");
    }

    public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        var executionContext = EnsureExecutionContext(context);
        if (!executionContext.IsValidApiKey())
        {
            context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
        }

        // The base implementation skips next when Result is already set, so the 403 stops the
        // action from running.
        await base.OnActionExecutionAsync(context, next);
    }
}
