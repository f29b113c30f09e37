/*
 * Maps network outcomes to OrdersApiResult values. The plain overloads use the operation's success
 * flag and error message. The error-model overloads judge by HTTP status and try to read an
 * OrdersApiBaseError from a failed body. Clients call these right after sending a request.
 */
using System.Linq;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.OrdersApi.Client.Helpers;

public static class SerializerExtension
{
    /// <summary>
    /// Untyped result: the body is never read, only the success flag, status code and error
    /// message.
    /// </summary>
    public static OrdersApiResult SafeParseResponse(this ISerializer serializer, OperationResult<byte[]> response)
    {
        if (!response.Success)
            return OrdersApiResult.Failure(response.HttpStatusCode, response.ErrorMessage);

        return OrdersApiResult.Ok(response.HttpStatusCode);
    }

    public static OrdersApiResult SafeParseResponse(this ISerializer serializer, OperationResult<HttpResponse> response)
    {
        if (!response.Success)
            return OrdersApiResult.Failure(response.HttpStatusCode, response.ErrorMessage);

        return OrdersApiResult.Ok(response.HttpStatusCode);
    }

    /// <summary>
    /// On success the raw bytes are deserialized straight into T. No try/catch wraps this call, so
    /// a deserialization exception reaches the caller.
    /// </summary>
    public static OrdersApiResult<T> SafeParseResponse<T>(this ISerializer serializer, OperationResult<byte[]> response)
    {
        if (!response.Success)
            return OrdersApiResult<T>.Failure(response.HttpStatusCode, response.ErrorMessage);
        return OrdersApiResult<T>.Ok(response.HttpStatusCode, serializer.Deserialize<T>(response.Value));
    }

    /// <summary>
    /// Same as the byte overload, but the payload is taken from the response's Body.
    /// </summary>
    public static OrdersApiResult<T> SafeParseResponse<T>(this ISerializer serializer, OperationResult<HttpResponse> response)
    {
        if (!response.Success)
            return OrdersApiResult<T>.Failure(response.HttpStatusCode, response.ErrorMessage);
        return OrdersApiResult<T>.Ok(response.HttpStatusCode, serializer.Deserialize<T>(response.Value.Body));
    }

    /// <summary>
    /// On a success status the body is deserialized as TValue. Otherwise the body is tried as an
    /// error model, and a null result or any exception falls through to a fallback. An empty body
    /// yields a message naming the status code, and any other body becomes the message as UTF-8
    /// text.
    /// </summary>
    public static OrdersApiResult<TValue, OrdersApiBaseError> SafeParseResponseWithErrorModels<TValue>(this ISerializer serializer, HttpResponse response)
        where TValue : class
    {
        if (response.StatusCode.IsSuccess())
            return OrdersApiResult<TValue, OrdersApiBaseError>.Ok(response.StatusCode, serializer.Deserialize<TValue>(response.Body));

        try
        {
            var error = serializer.Deserialize<OrdersApiBaseError>(response.Body);
            if (error != null)
                return OrdersApiResult<TValue, OrdersApiBaseError>.Failure(response.StatusCode, error);
        }
        catch
        {
            //ignored
        }

        // Example: a failed response with zero body bytes gets the synthesized text with its
        // status code, not an empty message.
        if (response.Body.Length == 0)
            return OrdersApiResult<TValue, OrdersApiBaseError>.Failure(response.StatusCode, new OrdersApiBaseError($"No answer from server. Response status code is {response.StatusCode}"));

        return OrdersApiResult<TValue, OrdersApiBaseError>.Failure(response.StatusCode, new OrdersApiBaseError(response.Body.ToUtf8String()));
    }

    /// <summary>
    /// Variant without a payload: success returns the shared Success.Value, and failure follows the
    /// same error-model fallback.
    /// </summary>
    public static OrdersApiResult<Success, OrdersApiBaseError> SafeParseResponseWithErrorModels(this ISerializer serializer, HttpResponse response)
    {
        if (response.StatusCode.IsSuccess())
            return OrdersApiResult<Success, OrdersApiBaseError>.Ok(response.StatusCode, Success.Value);

        try
        {
            var error = serializer.Deserialize<OrdersApiBaseError>(response.Body);
            if (error != null)
                return OrdersApiResult<Success, OrdersApiBaseError>.Failure(response.StatusCode, error);
        }
        catch
        {
            //ignored
        }

        if (response.Body.Length == 0)
            return OrdersApiResult<Success, OrdersApiBaseError>.Failure(response.StatusCode, new OrdersApiBaseError($"No answer from server. Response status code is {response.StatusCode}"));

        return OrdersApiResult<Success, OrdersApiBaseError>.Failure(response.StatusCode, new OrdersApiBaseError(response.Body.ToUtf8String()));
    }
}
