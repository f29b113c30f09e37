/*
 * Carries the outcome of a call that yields a value: either success with a Value or failure with
 * an IApiFailure, both tagged with the response code. The static factories set the state.
 * ConvertValue and OnSuccess chain further steps and pass a failure through unchanged with its
 * original code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Results
{
    public struct ApiResult<T>
    {
        public static ApiResult<T> Successful(T value, ResponseCode responseCode)
        {
            return new()
            {
                Value = value,
                ResponseCode = responseCode,
                IsSuccessful = true
            };
        }

        /// <summary>
        /// Rejects a null failure, so a result built here always has a cause; [NotNull] tells the
        /// analyzer the argument is non-null after the call returns.
        /// </summary>
        public static ApiResult<T> Failed([NotNull] IApiFailure failure, ResponseCode responseCode)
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

        public T? Value { get; private set; }
        private IApiFailure? apiFailure;

        public IApiFailure Failure
        {
            // default(ApiResult<T>) has IsSuccessful false and no stored failure, so the getter
            // creates a new UnknownFailure; on a successful result it returns the stored null.
            get => IsFailed && apiFailure == null ? new UnknownFailure() : apiFailure!;
            private set => apiFailure = value;
        }

        public bool IsSuccessful { get; private set; }

        public bool IsFailed => !IsSuccessful;

        public void Deconstruct(
            [MaybeNull] out T successValue,
            out ResponseCode responseCode,
            out IApiFailure failure)
        {
            successValue = Value;
            responseCode = ResponseCode;
            failure = Failure;
        }

        /// <summary>
        /// Maps the value only on success; a null returned by onSuccess becomes a successful null
        /// Value.
        /// </summary>
        public ApiResult<TRes> ConvertValue<TRes>(Func<T?, TRes?> onSuccess)
        {
            return !IsSuccessful
                ? ApiResult<TRes>.Failed(Failure, ResponseCode)
                : ApiResult<TRes>.Successful(onSuccess(Value), ResponseCode);
        }

        /// <summary>
        /// Unlike ConvertValue, the callback returns a whole ApiResult, so it can turn a success
        /// into a failure.
        /// </summary>
        public ApiResult<TRes> OnSuccess<TRes>(
            Func<T?, ResponseCode, ApiResult<TRes>> onSuccess)
        {
            return !IsSuccessful
                ? ApiResult<TRes>.Failed(Failure, ResponseCode)
                : onSuccess(Value, ResponseCode);
        }
    }
}
