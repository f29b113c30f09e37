/*
 * Wraps the outcome of one cluster request and turns it into ApiResult values. An instance holds
 * either a ClusterResult together with the deserializer for its body, or a ready failure created
 * without any request, such as a request serialization error. GetResult and DeserializePayloadTo
 * return a stored failure first. Otherwise ResultToApiFailure classifies the ClusterResult by
 * cluster status, network code, and client or server error code. Only when none of these applies
 * does the response reach the success handler.
 */
using System;
using Kontur.Metrika.ApiClient.Dto;
using Kontur.Metrika.ApiClient.Serialization;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Results
{
    public class ApiResponse : IApiResponse
    {
        /// <summary>
        /// Null only in failure-only instances; every use with ! runs after the Failure check has
        /// returned.
        /// </summary>
        private readonly ClusterResult? result;
        private readonly IResponseDeserializer serializer;

        /// <summary>
        /// Builds a failure-only response; with no ClusterResult, ResponseCode reads 0 and Status
        /// reads UnexpectedException.
        /// </summary>
        public static ApiResponse RequestSerializationError(string error)
        {
            return WithFailure(new RequestSerializationFailure(error));
        }

        public static ApiResponse WithFailure(IApiFailure failure)
        {
            return new(failure);
        }

        public ApiResponse(
            ClusterResult result,
            IResponseDeserializer serializer)
        {
            this.result = result ?? throw new ArgumentNullException(nameof(result));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        /// <summary>
        /// In the failure-only state the serializer is left null with !, which holds because each
        /// reading path returns on Failure before it uses the serializer.
        /// </summary>
        private ApiResponse(IApiFailure failure)
        {
            result = null;
            serializer = null!;
            Failure = failure ?? throw new ArgumentNullException(nameof(failure));
        }

        public ResponseCode ResponseCode => result?.Response.Code ?? 0;

        public ClusterResultStatus Status => result?.Status ?? ClusterResultStatus.UnexpectedException;

        public Request? Request => result?.Request;
        public Content? Content => result?.Response.Content;
        public IApiFailure? Failure { get; }

        /// <summary>
        /// Returns an empty header set rather than null when there is no result.
        /// </summary>
        public Headers ResponseHeaders => result?.Response.Headers ?? Headers.Empty;

        /// <summary>
        /// GetResult filters out every failure first; the lambda then ignores its response argument
        /// and deserializes the stored result.Response.
        /// </summary>
        public ApiResult<T> DeserializePayloadTo<T>()
        {
            return GetResult(
                (response, responseCode) =>
                {
                    var convertToResult = serializer.DeserializeResponseTo<T>(
                        result!.Response);
                    // A null error means the value is valid; otherwise a
                    // ResponseDeserializationFailure carries the error text with the original
                    // status code.
                    var (success, error) = convertToResult; 
                    return error is null
                        ? ApiResult<T>.Successful(success!, responseCode)
                        : ApiResult<T>.Failed(new ResponseDeserializationFailure(error), responseCode);
                });
        }

        public ApiResult<T> GetResult<T>(
            Func<Response, ResponseCode, ApiResult<T>> processSuccessfulResponse)
        {
            if (processSuccessfulResponse is null)
            {
                throw new ArgumentNullException(nameof(processSuccessfulResponse));
            }

            // A stored failure wins over everything and carries ResponseCode 0.
            if (Failure is not null)
            {
                return ApiResult<T>.Failed(Failure, ResponseCode);
            }

            var statusCode = result!.Response.Code;
            var failure = ResultToApiFailure();
            return failure is not null
                ? ApiResult<T>.Failed(failure, statusCode)
                : processSuccessfulResponse(result.Response, statusCode);
        }

        /// <summary>
        /// ApiResult.Successful accepts only 2xx codes, so a code that ResultToApiFailure lets
        /// through but that is not 2xx makes this throw ArgumentException.
        /// </summary>
        public ApiResult GetResult()
        {
            if (Failure is not null)
            {
                return ApiResult.Failed(Failure, ResponseCode);
            }

            var statusCode = result!.Response.Code;
            var failure = ResultToApiFailure();
            return failure is not null
                ? ApiResult.Failed(failure, statusCode)
                : ApiResult.Successful(statusCode);
        }

        /// <summary>
        /// Checks in priority order: a non-Success cluster status, then network error codes, then
        /// client or server error codes; any other code returns null, which callers treat as
        /// success.
        /// </summary>
        private IApiFailure? ResultToApiFailure()
        {
            if (result!.Status != ClusterResultStatus.Success)
            {
                return new ClusterRequestFailure(result);
            }

            var statusCode = result.Response.Code;

            if (statusCode.IsNetworkError())
            {
                return new NetworkFailure(statusCode);
            }

            if (statusCode.IsClientError() || statusCode.IsServerError())
            {
                // Случай, когда не смогли получить/десериализовать тело по каким-то причинам
                if (!result.Response.HasContent || result.Response.Content.Length == 0)
                {
                    // A client or server error with an empty body still fails, with both type and
                    // message reported as "Unknown Error".
                    return new ApiFailure(statusCode!);
                }

                var convertToResult = serializer.DeserializeResponseTo<ErrorResponse>(result.Response);
                var (errorResponse, error) = convertToResult;

                // If the error body cannot be read, a ResponseDeserializationFailure is returned
                // instead of an ApiFailure, and the status appears only in the result's
                // ResponseCode.
                return error is null
                    ? new ApiFailure(statusCode!, errorResponse)
                    : new ResponseDeserializationFailure($"can't deserialize error body. Error: {error}");
            }

            return null;
        }
    }
}
