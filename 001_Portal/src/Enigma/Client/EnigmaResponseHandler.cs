/*
 * Turns a response into a result in three steps: the mapper if it accepts the response, then a
 * JSON ErrorResponse read from the stream, and finally UnknownError carrying the status code.
 */
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Enigma.Client
{
    internal class EnigmaResponseHandler : IServiceResponseHandler
    {
        public TResult CreateResult<TResult>(Response response, IResultFactory<TResult> resultFactory,
            IResponseMapper<TResult> mapper) where TResult : OperationResult
        {
            if (mapper.CanMap(response))
                return mapper.Map(response);

            // Applies only when the body is streamed and parses as ErrorResponse; otherwise the
            // fallback below is used.
            if (response.HasStream && JsonSerializer.Instance.TryDeserialize<ErrorResponse>(response.Stream, out var errorResponse))
                return resultFactory.CreateServiceError((int) response.Code, errorResponse.ErrorStatus, errorResponse.ErrorMessages);

            return resultFactory.CreateError(OperationStatus.UnknownError, (int)response.Code);
        }
    }
}
