/*
 * Carries the result of a network call: status, error message, optional value and optionally the
 * exception behind a failure. Success is derived from the status. EnsuredValue either returns the
 * value or throws the stored exception, falling back to a plain Exception with ErrorMessage when
 * none was stored.
 */
using System;
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    public class OperationResult<TResult>
    {
        public bool           Success        => HttpStatusCode.IsSuccess();
        /// <summary>
        /// Setters are public, so the status, and with it Success, can be changed after a factory
        /// has built the result.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }
        public string         ErrorMessage   { get; set; } = "";

        public TResult? Value { get; set; }

        public TResult EnsuredValue =>
            Success
                ? Value
                : throw failureException ?? new Exception(ErrorMessage)!;

        public static OperationResult<TResult> Ok(TResult value, HttpStatusCode httpStatus)
        {
            return new OperationResult<TResult>
                   {
                       HttpStatusCode = httpStatus,
                       Value          = value
                   };
        }

        public static OperationResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage)
        {
            return new OperationResult<TResult>
                   {
                       HttpStatusCode = httpStatus,
                       ErrorMessage   = errorMessage,
                   };
        }

        public static OperationResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage, Exception? exception)
        {
            return new OperationResult<TResult>
                   {
                       HttpStatusCode   = httpStatus,
                       ErrorMessage     = errorMessage,
                       failureException = exception
                   };
        }

        /// <summary>
        /// Set only by the three-argument Failure, so a failed result from the other factories
        /// throws a new Exception from EnsuredValue.
        /// </summary>
        private              Exception? failureException;
    }
}
