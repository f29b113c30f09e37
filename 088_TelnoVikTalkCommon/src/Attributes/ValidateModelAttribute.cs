/*
 * Action filter that runs before an MVC action. When model binding left the model state invalid,
 * it returns a 400 response carrying a TalkError with the common validation error code.
 */
using System.Net;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Attributes
{
    public class ValidateModelAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (context.ModelState.IsValid)
                return;

            var modelStateErrors = context.ModelState
                                          .Where(x => x.Value?.Errors.Any() == true)
                                          .SelectMany(x => x.Value!.Errors.Select(error => error.ErrorMessage));
            // Messages from every failing key are joined with "; ". For example, two field errors
            // become one string like "X is required; Y is too long".
            var message = string.Join("; ", modelStateErrors);
            var talkError = new TalkError(HttpStatusCode.BadRequest.ToString(), message)
                {
                    ErrorCode = ErrorCode.Common.ValidationError,
                };
            // Setting Result short-circuits the pipeline, so the action body never runs.
            context.Result = new BadRequestObjectResult(talkError);
        }
    }
}
