/*
 * Turns a service response into a typed result. The mapper takes the responses it accepts;
 * otherwise a JSON error body becomes a service error, and anything else becomes an unknown error
 * that carries the HTTP code.
 */
using Portal.ClientEx.Common.PortalClient;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    internal class DefaultServiceResponseHandler : IServiceResponseHandler
    {
        public TResult CreateResult<TResult>(
            Response response,
            IResultFactory<TResult> resultFactory,
            IResponseMapper<TResult> mapper)
            where TResult : OperationResult
        {
            if (mapper.CanMap(response))
            {
                return mapper.Map(response);
            }

            // The length check skips parsing when the body is empty, so a 404 with no content ends
            // as UnknownError with code 404.
            if (response.Content.Length > 0 &&
                JsonSerializer.Instance.TryDeserialize(response.Content.ToMemoryStream(), out ErrorResponse errorResponse))
            {
                return resultFactory.CreateServiceError(
                    (int)response.Code, errorResponse.ErrorStatus, errorResponse.ErrorMessages);
            }

            return resultFactory.CreateError(OperationStatus.UnknownError, (int)response.Code);
        }
    }
}
