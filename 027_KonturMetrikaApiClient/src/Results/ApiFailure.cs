/*
 * Describes an API error: a response with an unsuccessful status, with or without an error body,
 * reduced to a code, an error type and a readable message.
 */
using Kontur.Metrika.ApiClient.Dto;

namespace Kontur.Metrika.ApiClient.Results
{
    /// <summary>
    /// Ошибка API. Неуспешный статус ответа и корректно десериализованная ошибка в теле ответа
    /// </summary>
    public class ApiFailure: IApiFailure
    {
        public ApiFailure(Vostok.Clusterclient.Core.Model.ResponseCode responseCode, ErrorResponse? errorResponse = null)
        {
            ResponseCode = responseCode;
            // A missing body and a body without a type both fall back to "Unknown Error"; the
            // message applies the same fallback to Message on its own.
            ErrorType = errorResponse?.ErrorType ?? "Unknown Error";
            ErrorMessage =
                $"Server respond with unsuccessful status {responseCode} ({(int) responseCode}) " +
                $"and error. Type:{ErrorType} Message: {errorResponse?.Message ?? "Unknown Error"}";
        }

        public Vostok.Clusterclient.Core.Model.ResponseCode ResponseCode { get; }
        public string ErrorType { get; }
        public string ErrorMessage { get; }
    }
}
