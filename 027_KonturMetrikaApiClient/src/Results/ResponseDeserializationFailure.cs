/*
 * Failure for a response body, payload or error body, that could not be deserialized.
 */
namespace Kontur.Metrika.ApiClient.Results
{
    public class ResponseDeserializationFailure : IApiFailure
    {
        public ResponseDeserializationFailure(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
