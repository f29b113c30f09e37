/*
 * Wraps the outcome of an abonents API call as an HTTP status, an error text and an array of
 * structured errors, with a generic twin that also carries a deserialized value. Both classes are
 * built only through their static Ok and Fail factories, since the setters are private init.
 * Success is never stored; it is always derived from the status code. Callers either test Success
 * or call EnsureSuccess or EnsuredValue, which turn a failure into an AbonentsApiClientException
 * carrying ErrorMessage.
 */
using System;
using System.Linq;
using System.Net;

using TelnoVik.Billy.Billing.AbonentsApi.Models.V1;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;

namespace TelnoVik.Billy.AbonentsApi.Client
{
    public class ApiResult
    {
        /// <summary>
        /// Success follows the status alone, so a Fail built with a 2xx code still reports success
        /// and EnsureSuccess does not throw.
        /// </summary>
        public bool             Success    => HttpStatusCode.IsSuccess();
        public HttpStatusCode   HttpStatusCode { get; private init; }
        public string           ErrorMessage { get; private init; } = "";
        public ErrorStatus[]    Errors { get; private init; } = Array.Empty<ErrorStatus>();

        public void EnsureSuccess()
        {
            if (!Success)
                throw new AbonentsApiClientException(ErrorMessage);
        }

        public static ApiResult Ok(HttpStatusCode httpStatus)
        {
            return new ApiResult
                   {
                       HttpStatusCode = httpStatus,
                   };
        }

        public static ApiResult Fail(HttpStatusCode httpStatus, string errorMessage)
        {
            return new ApiResult
                   {
                       HttpStatusCode = httpStatus,
                       ErrorMessage   = errorMessage,
                   };
        }

        /// <summary>
        /// The message is the error descriptions joined by semicolons: descriptions "A" and "B"
        /// give "A;B", and an empty array gives an empty message.
        /// </summary>
        public static ApiResult Fail(HttpStatusCode httpStatus, ErrorStatus[] errors)
        {
            return new ApiResult
                   {
                       HttpStatusCode = httpStatus,
                       Errors         = errors,
                       ErrorMessage   = string.Join(";", errors.Select(static e => e.Description)),
                   };
        }

        /// <summary>
        /// Lets callers write ApiResult.Ok(status, value) with TResult inferred, and returns the
        /// generic type rather than this one.
        /// </summary>
        public static ApiResult<TResult> Ok<TResult>(HttpStatusCode httpStatus, TResult value)
        {
            return ApiResult<TResult>.Ok(httpStatus, value);
        }
    }

    public class ApiResult<TResult>
    {
        public bool             Success    => HttpStatusCode.IsSuccess();
        public HttpStatusCode   HttpStatusCode { get; private init; }
        public string           ErrorMessage { get; private init; } = "";
        public ErrorStatus[]    Errors { get; private init; } = Array.Empty<ErrorStatus>();

        public TResult? Value { get; private init; }

        /// <summary>
        /// Throws on a non-2xx status. On success it returns Value as stored; the null-forgiving
        /// operator only silences the compiler, so a successful result holding null still yields
        /// null.
        /// </summary>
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
            if (!Success)
                throw new AbonentsApiClientException(ErrorMessage);
        }

        public static ApiResult<TResult> Ok(HttpStatusCode httpStatus, TResult value)
        {
            return new ApiResult<TResult>
                   {
                       HttpStatusCode = httpStatus,
                       Value          = value,
                   };
        }

        public static ApiResult<TResult> Fail(HttpStatusCode httpStatus, string errorMessage)
        {
            return new ApiResult<TResult>
                   {
                       HttpStatusCode = httpStatus,
                       ErrorMessage   = errorMessage,
                       Value          = default,
                   };
        }

        /// <summary>
        /// Value is left at its default here, as in the string overload.
        /// </summary>
        public static ApiResult<TResult> Fail(HttpStatusCode httpStatus, ErrorStatus[] errors)
        {
            return new ApiResult<TResult>
                   {
                       HttpStatusCode = httpStatus,
                       Errors         = errors,
                       ErrorMessage   = string.Join(";", errors.Select(static e => e.Description)),
                   };
        }
    }
}
