/*
 * Turns a finished HTTP request into a failed audit event when its endpoint carries an audit event
 * type, using either the error status code or a thrown exception. Both methods catch and log any
 * exception, so a failure to audit does not reach the caller.
 */
using System.Net;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;

namespace TelnoVik.Talk.AuditLog.Helpers;

public static class AuditLogEventHelper
{
    public static void LogStatusCodeToAuditEvent<TLogSourceContext>(HttpContext httpContext, IAuditLogWriter auditLogWriter, ILogger<TLogSourceContext> logger)
    {
        try
        {
            var statusCode = httpContext.Response.StatusCode;
            // Statuses 200 to 399 count as success and are not audited; any other status, 1xx
            // included, continues.
            if (statusCode >= 200 && statusCode < 400)
                return;

            var auditLogEventType = httpContext.GetAuditEventType();
            if (auditLogEventType == null)
                return;

            var message = $"Http статус {statusCode}";
            // A known code uses its enum name, so 404 becomes "NotFound"; an undefined code such
            // as 499 keeps the formatted text with the number.
            if (Enum.IsDefined(typeof(HttpStatusCode), statusCode))
                message = ((HttpStatusCode)statusCode).ToString();

            auditLogWriter.WriteFailedEvent(auditLogEventType.Value, message, logger);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Ошибка при записи аудит-лога");
        }
    }

    public static void LogExceptionToAuditEvent<TLogSourceContext>(HttpContext httpContext, Exception exception, IAuditLogWriter auditLogWriter, ILogger<TLogSourceContext> logger)
    {
        try
        {
            var auditLogEventType = httpContext.GetAuditEventType();
            if (auditLogEventType == null)
                return;

            auditLogWriter.WriteFailedEvent(auditLogEventType.Value, exception.Message, logger);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Ошибка при записи аудит-лога");
        }
    }
}
