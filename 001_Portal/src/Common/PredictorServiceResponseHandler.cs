/*
 * Predictor's variant of the default handler. The mapper takes 200 responses, other bodies are
 * deserialized as ErrorResponse with the Permissions serializer, and a null result falls back to
 * UnknownError with the HTTP code.
 */
using Portal.DataModel.Permissions;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    internal class PredictorServiceResponseHandler : IServiceResponseHandler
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

            var responseCode = (int) response.Code;

            var serializer = new Serializer();
            // Unlike the default handler, the body length is not checked first, so empty bodies
            // also go through the serializer.
            var errorResponse = serializer.Deserialize<ErrorResponse>(response.Content.ToMemoryStream());
            if (errorResponse != null)
            {
                return resultFactory.CreateServiceError(
                    responseCode, errorResponse.ErrorStatus, errorResponse.ErrorMessages);
            }

            return resultFactory.CreateError(OperationStatus.UnknownError, responseCode);
        }
    }
}
