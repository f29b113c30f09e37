/*
 * Turns raw byte responses into ApiResult values and writes request bodies, using one ISerializer
 * in both directions.
 */
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base;

public static class SerializerExtension
{
    public static ApiResult<T> SafeParseResponse<T>(this ISerializer serializer, OperationResult<byte[]> response)
    {
        // Failures keep their status and message, and the body is not deserialized.
        if (!response.Success)
            return ApiResult<T>.Fail(response.HttpStatusCode, response.ErrorMessage);

        return ApiResult.Ok(response.HttpStatusCode, serializer.Deserialize<T>(response.Value));
    }

    /// <summary>
    /// Sends the serializer's own content type together with the serialized body.
    /// </summary>
    public static IRequestBuilder SetBody(this IRequestBuilder builder, ISerializer serializer, object body)
        => builder.SetBody(serializer.Serialize(body), serializer.ContentType);
}
