/*
 * Turns an exception raised while serving a web request into either an error response or a
 * rethrow. An exception that maps to a web error is logged at a level derived from its status,
 * recorded in the audit log, and written as a JSON body with that status. Any other exception is
 * logged as an error and then rethrown.
 */
using System;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Helpers;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class TalkWebHostExceptionExtensions
    {
        public static async Task HandleTalkWebHostException<TLogSourceContext>(
            this Exception exception,
            HttpContext context,
            IAuditLogWriter auditLogWriter,
            IWebHostEnvironment webHostEnvironment,
            ILogger<TLogSourceContext> logger)
        {
            if (exception.CanBeMappedToWebError())
            {
                // The flag from IsDevelopmentCustom lets the mapping differ between development
                // and other environments.
                var (status, error) = exception.ToWebError(webHostEnvironment.IsDevelopmentCustom());

                // This cast throws InvalidCastException if the mapped error does not implement
                // ITalkApiError.
                LogRecordBuilder.Create(exception.ToLogLevel(status), exception, "Ошибка API {statusCode}", status)
                                .AddLogRecordInfoFrom((ITalkApiError)error)
                                .AddLogRecordInfoFrom(exception)
                                .LogTo(logger);
                AuditLogEventHelper.LogExceptionToAuditEvent<TLogSourceContext>(context, exception, auditLogWriter, logger);

                // The status must be set before the body is written, because writing starts the
                // response and its headers can no longer change.
                context.Response.StatusCode = status;
                await context.Response.WriteAsJsonAsync(error);
            }
            else
            {
                LogRecordBuilder.Create(LogLevel.Error, exception, "Необработанная ошибка API")
                                .AddLogRecordInfoFrom(exception)
                                .LogTo(logger);
                // Rethrowing through ExceptionDispatchInfo keeps the original stack trace, so
                // outer handlers see where the exception was first thrown.
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }
    }
}
