/*
 * Builds one text for any IApiFailure: a short summary chosen by the failure's concrete type,
 * followed by its ErrorMessage.
 */
namespace Kontur.Metrika.ApiClient.Results
{
    public static class ApiFailureExtensions
    {
        public static string GetFullErrorMessage(this IApiFailure failure)
        {
            // Type patterns are tried in order; an unlisted type such as UnknownFailure uses its
            // own ErrorMessage as the summary, so that text appears twice.
            var shorMessage = failure switch
            {
                ApiFailure f => $"Api error. Status code: {f.ResponseCode}. ErrorType: {f.ErrorType}",
                ClusterRequestFailure f => $"ClusterRequest error. Status: {f.Status}",
                InvalidArgumentsFailure f => "Invalid argument: " + f.ArgumentName,
                NetworkFailure f => $"Network error. Status code: {f.ResponseCode}",
                RequestSerializationFailure _ => "Request serialization error.",
                ResponseDeserializationFailure _ => "Response deserialization error.",
                _ => failure.ErrorMessage
            };

            // For example, RequestSerializationFailure("bad") gives "Request serialization error..
            // Message: bad".
            return shorMessage + ". Message: " + failure.ErrorMessage;
        }
    }
}
