/*
 * Failure for a payload that could not be serialized; it holds the serializer's error text.
 */
namespace Kontur.Metrika.ApiClient.Results
{
    public class RequestSerializationFailure: IApiFailure
    {
        public RequestSerializationFailure(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
