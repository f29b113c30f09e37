using System;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Results
{
    public interface IApiResponse
    {
        IApiFailure? Failure { get; }
        ClusterResultStatus Status { get; }
        Request? Request { get; }
        Content? Content { get; }

        /// <summary>
        /// Код ответа
        /// </summary>
        ResponseCode ResponseCode { get; }

        /// <summary>
        /// Заголовки ответа
        /// </summary>
        Headers ResponseHeaders { get; }

        /// <summary>
        /// Пытается десериализовать тело в заданный тип (обычно, в тип Payload метода)
        /// </summary>
        ApiResult<T> DeserializePayloadTo<T>();

        /// <summary>
        /// Checks only the statuses and ignores the body.
        /// </summary>
        ApiResult GetResult();

        ApiResult<T> GetResult<T>(
            Func<Response, ResponseCode, ApiResult<T>> processSuccessfulResponse);
    }
}
