/*
 * Wraps orders API call outcomes in three shapes: status only, status plus a value, and status
 * plus a value or a typed error. The first two judge success by the HTTP status code, while the
 * third looks only at whether Value is null. The Ok and Failure factory methods fill the matching
 * fields, and EnsuredValue turns a failed result into a thrown exception.
 */
using System;
using System.Net;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public class OrdersApiResult
    {
        public bool Success => HttpStatusCodeExtensions.IsSuccess(HttpStatusCode);
        public HttpStatusCode HttpStatusCode { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, so a result built by Ok still carries a
        /// usable message.
        /// </summary>
        public string ErrorMessage { get; set; } = "";

        public static OrdersApiResult Ok(HttpStatusCode httpStatus) => new OrdersApiResult {HttpStatusCode = httpStatus};

        public static OrdersApiResult Failure(HttpStatusCode httpStatus, string errorMessage) => new OrdersApiResult {HttpStatusCode = httpStatus, ErrorMessage = errorMessage};
    }

    public class OrdersApiResult<TResult>
    {
        public bool Success => HttpStatusCodeExtensions.IsSuccess(HttpStatusCode);
        public HttpStatusCode HttpStatusCode { get; set; }
        public TResult Value { get; set; }
        public string ErrorMessage { get; set; } = "";

        /// <summary>
        /// Set only by the three-argument Failure; when it is present, EnsuredValue throws it
        /// instead of building an exception from ErrorMessage.
        /// </summary>
        private Exception failureException;

        public TResult EnsuredValue
        {
            get
            {
                if (!Success)
                    throw failureException ?? new Exception(ErrorMessage);
                return Value;
            }
        }

        public static OrdersApiResult<TResult> Ok(HttpStatusCode httpStatus, TResult value) => new OrdersApiResult<TResult> {HttpStatusCode = httpStatus, Value = value};

        public static OrdersApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage) => new OrdersApiResult<TResult> {HttpStatusCode = httpStatus, ErrorMessage = errorMessage};

        public static OrdersApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage, Exception exception) =>
            new OrdersApiResult<TResult> {HttpStatusCode = httpStatus, ErrorMessage = errorMessage, failureException = exception};
    }

    public class OrdersApiResult<TResult, TError>
        where TResult : class
        where TError : OrdersApiBaseError
    {
        public HttpStatusCode HttpStatusCode { get; set; }
        public TResult Value { get; set; }
        /// <summary>
        /// Typed as the base error rather than TError, although Failure only accepts a TError.
        /// </summary>
        public OrdersApiBaseError Error { get; set; }

        private Exception failureException;

        public TResult EnsuredValue
        {
            get
            {
                // A null Value counts as failure whatever the status code, so a result built by Ok
                // with a null value also throws; the message then comes from Error.
                if (Value == null)
                    throw failureException ?? new Exception(Error.Message);
                return Value;
            }
        }

        public static OrdersApiResult<TResult, TError> Ok(HttpStatusCode httpStatus, TResult value) => new OrdersApiResult<TResult, TError> {HttpStatusCode = httpStatus, Value = value};

        public static OrdersApiResult<TResult, TError> Failure(HttpStatusCode httpStatus, TError error) => new OrdersApiResult<TResult, TError> {HttpStatusCode = httpStatus, Error = error};

        public static OrdersApiResult<TResult, TError> Failure(HttpStatusCode httpStatus, TError error, Exception exception) =>
            new OrdersApiResult<TResult, TError> {HttpStatusCode = httpStatus, Error = error, failureException = exception};
    }
}
