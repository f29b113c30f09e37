// Stand-in for Kontur.Api.Client (not served by any registry): the result of a call made with a Kontur API client,
// as part 034's ClientResultExtensions and KonturServiceClientErrorException read it (success, trace id, status, error).
namespace Kontur.Api.Client
{
    public class ClientResult
    {
        public ClientResult(int statusCode, string traceId, ClientError error = null)
        {
            StatusCode = statusCode;
            TraceId = traceId;
            Error = error;
        }

        public bool IsSuccess => Error == null && StatusCode >= 200 && StatusCode < 300;

        public int StatusCode { get; }

        public string TraceId { get; }

        public ClientError Error { get; }
    }

    public class ClientError
    {
        public ClientError(string message, string details = null)
        {
            Message = message;
            Details = details;
        }

        public string Message { get; }

        public string Details { get; }

        /// <summary>The message, followed by the details when asked for and present.</summary>
        public string ToString(bool withDetails) => withDetails && !string.IsNullOrEmpty(Details) ? Message + ": " + Details : Message;

        public override string ToString() => ToString(false);
    }
}
