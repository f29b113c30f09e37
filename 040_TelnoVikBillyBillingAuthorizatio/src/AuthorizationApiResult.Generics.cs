/*
 * Wraps the outcome of a call that returns a typed value: the HTTP status code, the deserialized
 * value, an error message and an optional exception kept for rethrowing. Success comes from the
 * status code alone, and EnsuredValue turns a failed result into an exception.
 */
using System;
using System.Net;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client;

public class AuthorizationApiResult<TResult>
{
    private Exception? failureException;

    public bool Success => HttpStatusCode == HttpStatusCode.OK;
    public HttpStatusCode HttpStatusCode { get; set; }

    public TResult? Value { get; set; }

    public TResult EnsuredValue
    {
        get
        {
            // Only status 200 counts as success, so a result from Ok(value,
            // HttpStatusCode.Created) still throws here, with an empty message because Ok sets
            // none.
            if (!Success)
                throw failureException ?? new Exception(ErrorMessage);
            return Value!;
        }
    }

    public string ErrorMessage { get; set; } = "";

    public AuthorizationApiResult()
    {
    }

    public static AuthorizationApiResult<TResult> Ok(TResult value, HttpStatusCode httpStatusCode) => new()
    {
        HttpStatusCode = httpStatusCode,
        Value = value
    };

    public static AuthorizationApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage) => new()
    {
        HttpStatusCode = httpStatus,
        ErrorMessage = errorMessage,
    };

    public static AuthorizationApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage, Exception exception) => new()
    {
        HttpStatusCode = httpStatus,
        ErrorMessage = errorMessage,
        failureException = exception
    };
}
