/*
 * Logs a failed ClientResult as a warning and then throws whatever exception the mapper returns. A
 * successful result returns at once and logs nothing. The first EnsureSuccess overload does the
 * work. The other two only supply a mapper that builds a KonturServiceClientErrorException: one
 * uses a caller-supplied UI message and severity, the other goes through ToDefaultException, which
 * uses a fixed UI message and LogLevel.Error.
 */
using System.Linq;
using System.Net;
using Kontur.Api.Client;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.GarroRia;

public static class ClientResultExtensions
{
    public static void EnsureSuccess(this ClientResult clientResult, ILogger log, Func<ClientResult, HttpStatusCode, Exception?> toExceptionMapper, string logMessageTemplate, params object?[] logMessageParameters)
    {
        if (clientResult.IsSuccess)
            return;
        // Four values for the extra placeholders are appended after the caller's own parameters,
        // so they line up only if the caller's template has one placeholder per caller parameter.
        // The status code is logged twice, as a number and as its HttpStatusCode name, e.g. 404
        // and NotFound.
        log.LogWarning(logMessageTemplate + "; Ошибка вызова сервиса Контура. TraceId: {traceId}. StatusCode: {responseStatusCode} ({responseStatusCodeName}): Error: {responseError}. ",
                       logMessageParameters.Concat(new object?[]
            {
                clientResult.TraceId,
                clientResult.StatusCode,
                (HttpStatusCode)clientResult.StatusCode,
                clientResult.Error?.ToString(true),
            }).ToArray());

        // The mapper may return null; the failure is then only logged and the caller carries on as
        // if the call had succeeded.
        var ex = toExceptionMapper(clientResult, (HttpStatusCode)clientResult.StatusCode);
        if (ex != null)
            throw ex;
    }

    public static void EnsureSuccess(this ClientResult clientResult, ILogger log, string uiMessage, LogLevel logSeverity, string logMessageTemplate, params object?[] logMessageParameters)
    {
        clientResult.EnsureSuccess(log,
                                   (cr, _) => new KonturServiceClientErrorException(cr, uiMessage, logSeverity, logMessageTemplate, logMessageParameters),
                                   logMessageTemplate, logMessageParameters);
    }

    public static void EnsureSuccess(this ClientResult clientResult, ILogger log, string logMessageTemplate, params object?[] logMessageParameters)
    {
        clientResult.EnsureSuccess(log,
                                   (cr, _) => cr.ToDefaultException(logMessageTemplate, logMessageParameters),
                                   logMessageTemplate, logMessageParameters);
    }

    public static Exception ToDefaultException(this ClientResult clientResult, string logMessageTemplate, params object?[] logMessageParameters)
    {
        return new KonturServiceClientErrorException(clientResult, "Внутренняя ошибка", LogLevel.Error,
                                                     logMessageTemplate, logMessageParameters);
    }
}
