/*
 * Generic result of an API call, holding the status code, the value on success, an error message
 * and an optional exception for failures.
 */
using System;
using System.Net;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

public class ApiResult<TResult>
{
    /// <summary>
    /// Any 2xx status counts as success, so 201 and 204 pass while 300 fails.
    /// </summary>
    public bool Success => HttpStatusCode.IsSuccess();

    public HttpStatusCode HttpStatusCode { get; set; }

    public TResult Value { get; set; }

    /// <summary>
    /// Throws the stored exception when there is one, and otherwise a new Exception with
    /// ErrorMessage, which defaults to empty; Value is returned only for a success status.
    /// </summary>
    public TResult EnsuredValue
    {
        get
        {
            if (!Success)
                throw failureException ?? new Exception(ErrorMessage);
            return Value;
        }
    }

    public static ApiResult<TResult> Ok(TResult value, HttpStatusCode httpStatus)
        => new()
               {
                   HttpStatusCode = httpStatus,
                   Value          = value,
               };

    public static ApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage)
        => new()
               {
                   HttpStatusCode = httpStatus,
                   ErrorMessage   = errorMessage,
               };

    public static ApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage, Exception exception)
        => new()
               {
                   HttpStatusCode   = httpStatus,
                   ErrorMessage     = errorMessage,
                   failureException = exception,
               };

    public string ErrorMessage { get; set; } = "";

    private Exception? failureException;
}
