/*
 * Carries a failed ClientResult inside an ExternalServiceErrorException, which holds the UI
 * message, log severity and log template.
 */
using Kontur.Api.Client;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;

#nullable enable

namespace TelnoVik.Talk.GarroRia;

public class KonturServiceClientErrorException : ExternalServiceErrorException
{
    public KonturServiceClientErrorException(ClientResult clientResult, string uiMessage, LogLevel logSeverity, string logMessageTemplate, params object?[] logMessageParameters)
        : base(uiMessage, logSeverity, logMessageTemplate, logMessageParameters)
    {
        ClientResult = clientResult;
    }

    /// <summary>
    /// The base runs first, so its properties come before the trace id, numeric status code and
    /// full error text from the stored result; when Error is null, the error value passed is null.
    /// </summary>
    public override void AddLogRecordInfoTo(LogRecordBuilder builder)
    {
        base.AddLogRecordInfoTo(builder);
        builder.AddProperty("requestTraceId", ClientResult.TraceId)
               .AddProperty("responseStatusCode", ClientResult.StatusCode)
               .AddProperty("responseError", ClientResult.Error?.ToString(true));
    }

    public ClientResult ClientResult { get; }
}
