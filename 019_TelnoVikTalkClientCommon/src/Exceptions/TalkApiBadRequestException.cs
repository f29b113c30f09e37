/*
 * Exception thrown by EnsureSuccessful for a 400 status when business errors are forwarded. It
 * keeps the request reference, status and server error both as properties and as structured log
 * data.
 */
using System.Net;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Client.Common.Exceptions;

public class TalkApiBadRequestException : BadRequestException
{
    /// <summary>
    /// The message is the server's ErrorMessage, or a fixed Russian text when the error or its
    /// message is null. The template placeholders take the following arguments in order, and the
    /// int cast makes a 400 log as statusCode=400.
    /// </summary>
    public TalkApiBadRequestException(string action, string requestRef, HttpStatusCode statusCode, string? statusMessage, TalkApiError? error)
        : base($"{error?.ErrorMessage ?? "Ошибка на вызове внутреннего API"}", logSeverity : LogLevel.Error, logMessageTemplate : "Ошибка на вызове внутреннего API {requestRef} для '{action}': statusCode={statusCode} statusMessage={statusMessage} errorCode={errorCode} message={errorMessage}",
                  requestRef, action, (int)statusCode, statusMessage, error?.ErrorCode, error?.ErrorMessage)
    {
        RequestRef = requestRef;
        StatusCode = statusCode;
        StatusMessage = statusMessage;
        Error = error;
    }

    /// <summary>
    /// Base log properties go first, then the request fields, then whatever Error adds through
    /// AddLogRecordInfoFrom.
    /// </summary>
    public override void AddLogRecordInfoTo(LogRecordBuilder builder)
    {
        base.AddLogRecordInfoTo(builder);
        builder.AddProperty("requestRef", RequestRef)
               .AddProperty("statusCode", StatusCode)
               .AddProperty("statusMessage", StatusMessage)
               .AddLogRecordInfoFrom(Error);
    }

    public string RequestRef { get; }
    public HttpStatusCode StatusCode { get; }
    public string? StatusMessage { get; }
    public TalkApiError? Error { get; }
}
