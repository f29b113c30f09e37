/*
 * Turns an exception into an HTTP status code and a TalkError body, picks a log level, and hashes
 * the exception for grouping. Talk exceptions carry their own id, message, UI error code and
 * details, and map to a status by type. Other exceptions get a fresh id and a generic message and
 * are looked up in ExceptionToWebErrorMappings, which may override the status and expose the
 * original message.
 */
using System.Net;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.Extensions;

public static class ExceptionExtensions
{
    public static bool CanBeMappedToWebError(this Exception exception) => exception is TalkExceptionBase || ExceptionToWebErrorMappings.ContainsMappingFor(exception);

    public static (int, TalkError) ToWebError(this Exception exception, bool includeException)
    {
        // Arms are tested from top to bottom and the first matching type wins. Any other exception
        // starts as 500 and may be changed by a mapping below.
        var statusCode = exception is TalkExceptionBase ? exception switch
            {
                ForbiddenAccessException _                    => HttpStatusCode.Forbidden,
                UnauthenticatedAccessException _              => HttpStatusCode.Unauthorized,
                NotFoundException _                           => HttpStatusCode.NotFound,
                EntityAlreadyExistsException _                => HttpStatusCode.Conflict,
                BadRequestException _                         => HttpStatusCode.BadRequest,
                TooManyRequestsException _                    => HttpStatusCode.TooManyRequests,
                PaymentRequiredException _                    => HttpStatusCode.PaymentRequired,
                InternalBusinessLogicErrorException _         => HttpStatusCode.InternalServerError,
                ExternalServiceErrorException _               => HttpStatusCode.InternalServerError,
                ConflictException _                           => HttpStatusCode.Conflict,
                UnprocessableEntityException _                => HttpStatusCode.UnprocessableEntity,
                _                                             => HttpStatusCode.InternalServerError
            } :
            HttpStatusCode.InternalServerError;

        // A fresh GUID is used when the exception is not a Talk exception or when its Id is null.
        var id = ((exception as TalkExceptionBase)?.Id) ?? Guid.NewGuid().ToString();

        var message = (exception as TalkExceptionBase)?.Message ?? "Внутренняя ошибка сервера";
        // ReSharper disable once JoinDeclarationAndInitializer
        string? errorCode;
        Dictionary<string, object>? errorDetails;
        if (exception is TalkExceptionBase talkException)
        {
            errorCode = talkException.UiErrorCode?.ToString();
            errorDetails = talkException.UiErrorDetails;
        }
        else
        {
            errorCode = null;
            errorDetails = null;
            if (ExceptionToWebErrorMappings.TryGetMappingFor(exception, out var mapping))
            {
                statusCode = mapping.statusCode;
                if (mapping.includeMessage)
                    message = exception.Message;
            }
        }

        var type = exception.GetType().Name;
        // ErrorSubType drops the trailing nine characters of the type name, so NotFoundException
        // becomes NotFound.
        return ((int)statusCode,
                new TalkError(id, statusCode.ToString(), message)
                {
                    ErrorSubType = type[..^"Exception".Length],
                    ErrorCode = errorCode,
                    ErrorDetails = errorDetails,
                    Exception = includeException ? exception.ToString() : null
                }
            );
    }

    public static LogLevel ToLogLevel(this Exception exception, int statusCode)
    {
        // Non-Talk exceptions are graded by status: 404 gives Warning, and 500 or above gives
        // Error.
        return exception is TalkExceptionBase talkException
                   ? talkException.LogSeverity
                   : statusCode < 500
                       ? LogLevel.Warning
                       : LogLevel.Error;
    }

    public static string ToExceptionHash(this Exception exception)
    {
        var str = exception.ToString();
        // Blanking the per-instance id makes two occurrences of the same failure give the same
        // SHA-256 hash.
        if (exception is TalkExceptionBase talkException)
            str = str.Replace(talkException.Id, "<exceptionId>");
        return str.ToHashString();
    }
}
