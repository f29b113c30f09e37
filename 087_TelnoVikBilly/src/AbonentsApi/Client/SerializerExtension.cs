/*
 * Converts transport responses into ApiResult values for the abonents client. The OperationResult
 * overloads reuse the success flag and message already computed by the networking layer. The
 * HttpResponse overloads classify the raw status and body themselves. In each pair, the generic
 * and non-generic variants differ only in whether a success body is deserialized.
 */
using System.Net;

using TelnoVik.Billy.Billing.AbonentsApi.Models.V1;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.AbonentsApi.Client
{
    public static class SerializerExtension
    {
        public static ApiResult SafeParseResponse(this ISerializer serializer, OperationResult<byte[]> response)
        {
            return response.Success
                ? ApiResult.Ok(response.HttpStatusCode)
                : ApiResult.Fail(response.HttpStatusCode, response.ErrorMessage);
        }

        /// <summary>
        /// On success the body is deserialized as T. On failure the body is not read, and the
        /// networking layer's message is passed through unchanged.
        /// </summary>
        public static ApiResult<T> SafeParseResponse<T>(this ISerializer serializer, OperationResult<HttpResponse> response)
        {
            return response.Success
                       ? ApiResult<T>.Ok(
                           response.HttpStatusCode
                         , serializer.Deserialize<T>(response.Value.Body))
                       : ApiResult<T>.Fail(response.HttpStatusCode, response.ErrorMessage);
        }

        public static ApiResult<T> SafeParseResponse<T>(this ISerializer serializer, HttpResponse response)
        {
            // Arms are tried top to bottom: any 2xx first, then 409 Conflict, whose body is read
            // as an ErrorResponse so that its Errors become structured failures, and only then any
            // other status with a non-empty body. Because Conflict comes first, a 409 never
            // reaches the plain-text arm.
            return response switch
            {
                { StatusCode: HttpStatusCode code } when code.IsSuccess() =>
                    ApiResult<T>.Ok(response.StatusCode, serializer.Deserialize<T>(response.Body)),

                { StatusCode: HttpStatusCode.Conflict} =>
                    ApiResult<T>.Fail(
                        response.StatusCode,
                        serializer.Deserialize<ErrorResponse>(response.Body).Errors),

                { StatusCode: var code, Body: var borderMessageBytes} and {Body.Length: > 0}=>
                    ApiResult<T>.Fail(
                        response.StatusCode,
                        borderMessageBytes.ToUtf8String()),

                _ => ApiResult<T>.Fail(response.StatusCode, $"No answer from server. Response status code is {response.StatusCode}")
            };
        }

        public static ApiResult SafeParseResponse(this ISerializer serializer, HttpResponse response)
        {
            return response switch
            {
                { StatusCode: HttpStatusCode code } when code.IsSuccess() =>
                    ApiResult.Ok(response.StatusCode),

                { StatusCode: HttpStatusCode.Conflict} =>
                    ApiResult.Fail(
                        response.StatusCode,
                        serializer.Deserialize<ErrorResponse>(response.Body).Errors),

                { StatusCode: var code, Body: var borderMessageBytes} and {Body.Length: > 0}=>
                    ApiResult.Fail(
                        response.StatusCode,
                        borderMessageBytes.ToUtf8String()),

                _ => ApiResult.Fail(response.StatusCode, $"No answer from server. Response status code is {response.StatusCode}")
            };
        }
    }
}
