/*
 * Non-generic counterpart of ApiResult<T> for calls with no payload; it records only success or
 * failure and the response code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Results
{
    public struct ApiResult
    {
        private IApiFailure? failure;

        /// <summary>
        /// Guards the success state: a non-2xx code throws ArgumentException, with the code's text
        /// passed as the parameter name.
        /// </summary>
        public static ApiResult Successful(ResponseCode responseCode)
        {
            return responseCode.IsSuccessful()
                ? new()
                {
                    ResponseCode = responseCode,
                    IsSuccessful = true
                }
                : throw new ArgumentException("response code should be 2xx", responseCode.ToString());
        }

        public static ApiResult Failed([NotNull] IApiFailure failure, ResponseCode responseCode)
        {
            return failure is null
                ? throw new ArgumentNullException(nameof(failure))
                : new()
                {
                    ResponseCode = responseCode,
                    Failure = failure,
                    IsSuccessful = false
                };
        }

        public ResponseCode ResponseCode { get; private set; }

        public IApiFailure Failure
        {
            // default(ApiResult) counts as failed but stores no cause, so every read creates a new
            // UnknownFailure.
            get => IsFailed && failure == null ? new UnknownFailure() : failure!;
            private set => failure = value;
        }

        public bool IsSuccessful { get; private set; }

        public bool IsFailed => !IsSuccessful;

        /// <summary>
        /// Deconstruction gives the code and the failure only; on success the failure is the stored
        /// null.
        /// </summary>
        public void Deconstruct(
            out ResponseCode responseCode,
            out IApiFailure failure)
        {
            responseCode = ResponseCode;
            failure = Failure;
        }
    }
}
