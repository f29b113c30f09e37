/*
 * Wraps an HTTP status with a value, an error, or neither, in three shapes: a typed error, a
 * string message, or no value at all. Success is decided by the status alone, and EnsureSuccess or
 * EnsuredValue turn a failure into ApiClientException.
 */
using System.Net;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;

public class ApiResult<TResult, TError>
{
    /// <summary>
    /// Only 2xx counts: 204 gives true, while 302 or 404 give false. A result built by Ok with a
    /// non-2xx status still reports failure.
    /// </summary>
    public bool Success => (int)HttpStatusCode is >= 200 and < 300;

    public HttpStatusCode HttpStatusCode { get; private init; }
    public TResult? Value { get; private init; }
    public TError? Error { get; private init; }
    public TResult EnsuredValue
    {
        get
        {
            EnsureSuccess();
            // Value may still be null after a successful check, since Ok accepts any value.
            return Value!;
        }
    }

    public void EnsureSuccess()
    {
        if (Success)
            return;
        // Uses the error's ToString text, or "Unknown error" when no error was stored.
        throw new ApiClientException(Error?.ToString() ?? "Unknown error");
    }

    public static ApiResult<TResult, TError> Ok(HttpStatusCode httpStatus, TResult value)
        => new() { HttpStatusCode = httpStatus, Value = value };

    public static ApiResult<TResult, TError> Fail(HttpStatusCode httpStatus, TError error)
        => new() { HttpStatusCode = httpStatus, Error = error };
}

public class ApiResult<TResult>
{
    private readonly TResult? valueStorage;

    public bool Success => (int)HttpStatusCode is >= 200 and < 300;

    public HttpStatusCode HttpStatusCode { get; private init; }

    public TResult? Value { get => valueStorage; private init => valueStorage = value; }
    /// <summary>
    /// Defaults to empty, so a result built by Ok with a non-2xx status throws with an empty
    /// message.
    /// </summary>
    public string ErrorMessage { get; private init; } = "";

    public TResult EnsuredValue
    {
        get
        {
            EnsureSuccess();
            return Value!;
        }
    }

    public void EnsureSuccess()
    {
        if (Success)
            return;
        throw new ApiClientException(ErrorMessage);
    }

    public static ApiResult<TResult> Ok(HttpStatusCode httpStatus, TResult value)
        => new() { HttpStatusCode = httpStatus, Value = value };

    public static ApiResult<TResult> Fail(HttpStatusCode httpStatus, string errorMessage)
        => new() { HttpStatusCode = httpStatus, ErrorMessage = errorMessage };
}

public class ApiResult
{
    public bool Success => (int)HttpStatusCode is >= 200 and < 300;

    public HttpStatusCode HttpStatusCode { get; private init; }
    public string ErrorMessage { get; private init; } = "";

    public void EnsureSuccess()
    {
        if (Success)
            return;
        throw new ApiClientException(ErrorMessage);
    }

    /// <summary>
    /// Forwards to the generic type so callers can write ApiResult.Ok(status, value) and have the
    /// type inferred.
    /// </summary>
    public static ApiResult<TResult> Ok<TResult>(HttpStatusCode httpStatus, TResult value)
        => ApiResult<TResult>.Ok(httpStatus, value);

    public static ApiResult Ok(HttpStatusCode httpStatus)
        => new() { HttpStatusCode = httpStatus };

    public static ApiResult Fail(HttpStatusCode httpStatus, string errorMessage)
        => new() { HttpStatusCode = httpStatus, ErrorMessage = errorMessage };
}
